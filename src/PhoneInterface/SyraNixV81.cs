/*
 * Builds SQL Server batches as strings for phone-client reports, product lookups and data
 * preparation, and runs each one through the helper returned by SQLDBManger.getDbHelper(DbName).
 * Caller text placed inside quoted literals first goes through SqlLiteral, and comma-separated id
 * lists go through SqlInList, which turns them into quoted IN-list items; GetPTypeCYList appends
 * its strWhere argument as given. The report methods each run one batch and return a DataTable.
 * Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed sequence that empties, widens, fills
 * and adjusts PriceType_BasicInfo, and when typeid is "3" it also copies that table and others
 * into SQLite. AddBtype inserts a customer, looks up its xid and passes that xid to the edition's
 * interface for follow-up writes. The only state shared across members is the inherited permission
 * fields that GetListTrack passes by ref to getUserPower and then reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 8.1版本手机接口
    /// </summary>
    public class SyraNixV81 : PhoneInterfaceExtended
    {
        /// <summary>
        /// 获取指定商品的销售统计报表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="stypeid">类型;1:客户客户;2:商品;3:客户报表</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <returns>销售统计</returns>
        public override DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            // Sends a single batch that stacks several grouped SELECTs with UNION ALL, so one
            // product can come back as several rows. Each row carries only the part of the totals
            // that one branch computed, and the caller has to add them up per PTypeID. The stypeid
            // argument does not change the SQL.
            DataTable dt = new DataTable();
            System.Text.StringBuilder sql = new StringBuilder();
            // Both dates go inside quoted literals, so SqlLiteral doubles any quote first: a'b
            // becomes a''b. A null date stays null, and C# string concatenation then inserts
            // nothing, giving xdate>=''.
            BeginDate = SqlLiteral(BeginDate);
            EndDate = SqlLiteral(EndDate);

            // PRINT only sends an informational message with the server time in hh:mi:ss form
            // (style 108). It adds no result set, and the same kind of message marks the end of
            // the batch.
            sql.Append(" Print '5555= '+convert(varchar(100),getdate(),108)+'    sale-start'"); //记录时间
            // This first branch defines the column names and order for the whole UNION ALL. Every
            // later branch must supply 14 values in this same order: id, code, name, number,
            // amount, unit, cc number, hui number, three property values, isdaixiao, istese and
            // AllTotalNumber.
            sql.Append(" select vp.xid as PTypeID,vp.xcode as PTypeCode,vp.xname as PTypeName ");
            sql.Append(" ,sum(a.xnumber) as TotalNumber,sum(a.amount) as TotalAmount ");
            // The CASE always yields an empty string. It only reserves the PTypeUnit column, and
            // the three PropertyValue columns below are built the same way.
            sql.Append(" ,case when '' is not null then '' else '' end as PTypeUnit ");
            sql.Append(" ,sum(a.ccnumber) as TotalCCNumber ");
            // This counts only the xnumber of rows whose beizhu equals the literal '已回', and adds
            // 0 for every other row.
            sql.Append(" ,sum(case when a.beizhu='已回' then a.xnumber else 0 end) as TotalHuiNumber ");
            sql.Append(" ,case when '' is not null then '' else '' end as PropertyValue1 ");
            sql.Append(" ,case when '' is not null then '' else '' end as PropertyValue2 ");
            sql.Append(" ,case when '' is not null then '' else '' end as PropertyValue3 ");
            // MAX over 0/1 values is 1 if at least one row in the product group meets the
            // condition. The result is cast to varchar, so callers get '0' or '1' as text, which
            // matches the '0' literals in the later branches.
            sql.Append(" ,cast(max(case when a.execution=1 and a.area='01' and a.status=0 and a.beizhu like '%代销%' then 1 else 0 end) as varchar) as isdaixiao "
                + " ,cast(max(case when a.execution=0 and a.cguid='-1' then 1 else 0 end) as varchar) as istese ");
            // This correlated-free subquery repeats the same grand total on every row of the first
            // branch. It sums xnumber over all online=0 rows in the date range, whatever their
            // flag. The later branches put 0 in this column.
            sql.Append(" ,(select sum(x.xnumber) from datatable x(nolock) where x.online=0 and xdate>='" + BeginDate + "' and xdate<='" + EndDate + "' ");
            sql.Append(") as AllTotalNumber ");
            //商品列表
            sql.Append(" from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid ");
            // The first branch covers only flag=0 rows. Flags 1 to 4 each get their own branch
            // below, with the same column layout.
            sql.Append(" where a.flag=0 and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "' ");
            // Each of the flag 1 to 4 branches returns per-product sums of number, amount and cc
            // number. It puts 0 in the hui column and '0' in both indicator columns.
            sql.Append(" group by vp.xid,vp.xcode,vp.xname union all select vp.xid,vp.xcode,vp.xname,sum(a.xnumber),sum(a.amount),'',sum(a.ccnumber),0,'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.flag=1 and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "'");
            sql.Append(" group by vp.xid,vp.xcode,vp.xname union all select vp.xid,vp.xcode,vp.xname,sum(a.xnumber),sum(a.amount),'',sum(a.ccnumber),0,'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.flag=2 and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "' ");
            sql.Append(" group by vp.xid,vp.xcode,vp.xname union all select vp.xid,vp.xcode,vp.xname,sum(a.xnumber),sum(a.amount),'',sum(a.ccnumber),0,'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.flag=3 and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "' ");
            sql.Append(" group by vp.xid,vp.xcode,vp.xname union all select vp.xid,vp.xcode,vp.xname,sum(a.xnumber),sum(a.amount),'',sum(a.ccnumber),0,'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.flag=4 and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "'");
            sql.Append(" group by vp.xid,vp.xcode,vp.xname");
            // These three branches put their sum in the TotalHuiNumber position, with zeros for
            // number, amount and cc number. They select rows whose beizhu is '已回', '未回', or
            // contains '代销'. A row that fits more than one of these conditions is counted in each
            // branch it fits.
            sql.Append(" union all select vp.xid,vp.xcode,vp.xname,0,0,'',0,sum(a.xnumber),'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.beizhu='已回' and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "'");
            sql.Append(" group by vp.xid,vp.xcode,vp.xname union all select vp.xid,vp.xcode,vp.xname,0,0,'',0,sum(a.xnumber),'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.beizhu='未回' and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "'");
            sql.Append(" group by vp.xid,vp.xcode,vp.xname union all select vp.xid,vp.xcode,vp.xname,0,0,'',0,sum(a.xnumber),'','','','0','0',0 from PTypeView vp inner join datatable a(nolock) on a.ptypeid=vp.xid");
            sql.Append(" where a.beizhu like '%代销%' and a.online=0 and a.xdate>='" + BeginDate + "' and a.xdate<='" + EndDate + "'");
            // The batch has no ORDER BY, so rows come back in whatever order the server produces.
            sql.Append(" group by vp.xid,vp.xcode,vp.xname Print '5555= '+convert(varchar(100),getdate(),108)+'    sale-end'");//记录时间
            // sql_table receives the new DataTable dt together with the batch text, and its return
            // value is what the caller gets.
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// 获取商品价格变动列表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="PTypeID">商品ID</param>
        /// <param name="BTypeID">客户ID</param>
        /// <param name="STYPEID">报表类型</param>
        /// <returns>商品价格变动列表</returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            // Builds two filter fragments. feildA targets datatable columns and feildB targets
            // pricetable columns. Both are spliced into a batch that first collects candidate
            // product ids into #tmpdatatable3, then returns distinct PTypeCode/UnitName pairs. The
            // STYPEID argument is not read.
            StringBuilder sql = new StringBuilder();
            DataTable dt = new DataTable();
            string feildA = "";
            string feildB = "";
            // Quotes are doubled before the ids are split or placed in literals. A quote inside an
            // id therefore stays part of the literal and does not end it.
            PTypeID = SqlLiteral(PTypeID);
            BTypeID = SqlLiteral(BTypeID);
            #region 商品筛选
            // An empty or whitespace-only PTypeID adds no product filter, and both fragments stay
            // empty.
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    // With one id the filter is an equality. With several ids the whole raw string
                    // goes into one quoted IN item, which the comma rewrite below splits into
                    // separate items.
                    string[] str = PTypeID.Split(',');
                    if (str.Length == 1)
                    {
                        feildA = " and datatable.ptypeid='" + PTypeID + "'";
                        feildB = " and pricetable.ptypeid='" + PTypeID + "'";
                    }
                    else
                    {
                        feildA = " and datatable.ptypeid in ('" + PTypeID + "')";
                        feildB = " and pricetable.ptypeid in ('" + PTypeID + "')";
                    }
                    // The rewrite turns every comma into ',' and then removes a space on either
                    // side of a quote. For example, "12 ,15" becomes in ('12 ,15'), then in ('12
                    // ','15'), and finally in ('12','15').
                    if (feildA.Contains(","))
                    {
                        feildA = feildA.Replace(",", "','").Replace(" '", "'").Replace("' ", "'");
                        feildB = feildB.Replace(",", "','").Replace(" '", "'").Replace("' ", "'");
                    }
                }
                catch
                {
                    // If anything above throws, the filter falls back to a single equality on the
                    // whole escaped string.
                    feildA = " and datatable.ptypeid='" + PTypeID + "'";
                    feildB = " and pricetable.ptypeid='" + PTypeID + "'";
                }
            }
            #endregion
            #region 客户筛选
            // The customer filter applies only to feildA, that is, to datatable. feildB and the
            // pricetable branch never filter by customer.
            if (BTypeID.Trim().ToString() != "")
            {
                feildA = feildA + " and datatable.btypeid='" + BTypeID + "'";
            }
            #endregion

            // The temp table is dropped if a previous run in the same session left it behind. It
            // is then created by SELECT INTO, using the union of product ids that have datatable
            // rows for the given btypeid and product ids from pricetable.
            sql.Append(" if object_id('tempdb..#tmpdatatable3') is not null drop table #tmpdatatable3 select PTypeid into #tmpdatatable3 from datatable(nolock) where btypeid='" + BTypeID + "' group by PTypeid ");
            sql.Append(" union ");
            // This branch adds pricetable products with flag=0. They are narrowed by feildB when a
            // product filter exists.
            sql.Append(" select PTypeid from pricetable(nolock) where flag=0 ");
            sql.Append(" " + feildB + " group by PTypeid ");
            // The first output branch keeps candidates that exist in PTypeview and have flag=0
            // datatable rows matching feildA. Because feildA names datatable columns, the join to
            // datatable must stay in both branches.
            sql.Append(" select Ptypeview.xcode as PTypeCode,TypeName as UnitName from #tmpdatatable3 temp ");
            sql.Append(" left join PTypeview on temp.ptypeid=PTypeview.xid ");
            sql.Append(" left join datatable(nolock) on temp.ptypeid=datatable.ptypeid ");
            sql.Append(" where PTypeview.xid is not null " + feildA + " and datatable.flag=0 ");
            sql.Append(" GROUP BY Ptypeview.xcode,TypeName ");
            // UNION (not UNION ALL) removes duplicate PTypeCode/UnitName pairs produced by the two
            // branches.
            sql.Append(" union ");
            // The second branch keeps candidates whose PTypeview row has online=0, again filtered
            // by feildA. Unlike the first branch, it has no flag condition.
            sql.Append(" select Ptypeview.xcode as PTypeCode,TypeName as UnitName from #tmpdatatable3 temp left join PTypeview on temp.ptypeid=PTypeview.xid left join datatable(nolock) on temp.ptypeid=datatable.ptypeid ");
            sql.Append(" where PTypeview.online=0 " + feildA);
            sql.Append(" GROUP BY Ptypeview.xcode,TypeName");
            // ORDER BY applies to the combined UNION result. It refers to the output aliases
            // PTypeCode and UnitName.
            sql.Append(" ORDER BY PTypeCode,UnitName ");

            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// 实时商品变价列表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="KTypeid">仓库ID</param>
        /// <param name="PTypeid">货号</param>
        /// <param name="JobNumber">工号</param>
        /// <param name="BeginDate">变价开始时间</param>
        /// <param name="EndDate">变价结束时间</param>
        /// <returns></returns>
        public override DataTable GetListTrack(string DbName, string KTypeid, string PTypeid, string JobNumber, string BeginDate, string EndDate, string LoginId)
        {
            // PNum and KNum are read below after this call, which receives them and the other
            // permission fields by ref. The call must therefore stay before the permission
            // branches.
            getUserPower(DbName, LoginId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder sql = new StringBuilder();
            string wheresql = "";
            string kwheresql = "";
            string whereOrder = "";
            // Each optional filter takes a comma-separated list. An empty or whitespace-only
            // argument adds nothing to whereOrder.
            if (KTypeid.ToString().Trim() != "")
            {
                // SqlInList turns the list into quoted items. For example, 3, '7' becomes '3','7',
                // which gives datatable.ktypeid in ('3','7').
                whereOrder = whereOrder + " and datatable.ktypeid in (" + SqlInList(KTypeid) + ")";
            }
            if (PTypeid.ToString().Trim() != "")
            {
                whereOrder = whereOrder + " and datatable.ptypeid in (" + SqlInList(PTypeid) + ") ";
            }
            if (JobNumber.ToString().Trim() != "")
            {
                whereOrder = whereOrder + " and jobnumtem.xcode in (" + SqlInList(JobNumber) + " )";
            }
            // The login "-1" path limits rows through userproperty Kfrom/Kto. A row passes when
            // the quoted warehouse id appears in either list, or when both lists are '-1'.
            if (LoginId == "-1")
            {
                // In SQL, '''' is one quote character, so the search looks for the text '5'
                // including its quotes inside Kfrom or Kto. Because of the quotes, warehouse 5
                // does not match the 15 inside '15'.
                wheresql = @" and ((CHARINDEX('''' + Convert(varchar(50),datatable.Ktypeid) + '''',userproperty.Kfrom) <> 0 or CHARINDEX('''' + Convert(varchar(50),datatable.Ktypeid) + '''',userproperty.Kto) <> 0 )   or userproperty.Kfrom = '-1' and userproperty.Kto = '-1') ";
                kwheresql = " where CHARINDEX('''' + Convert(varchar(50),xid) + '''',userproperty.Kfrom) <> 0 or  CHARINDEX('''' + Convert(varchar(50),xid) + '''',userproperty.Kto) <> 0 ";
            }
            else
            {
                // When PNum is "1", no product restriction is added. For any other value, products
                // are limited to the typeid values listed in userpower for EmployeeID equal to the
                // login.
                if (PNum == "1")
                {
                    wheresql = "";
                }
                else
                {
                    wheresql = string.Format(@" and datatable.ptypeid in (select typeid from userpower where EmployeeID='{0}') ", SqlLiteral(LoginId));
                }
                // When KNum is "1", the warehouse subquery keeps only warehouses whose quoted xid
                // appears in Kfrom or Kto.
                if (KNum == "1")
                {
                    kwheresql = " where CHARINDEX('''' + Convert(varchar(50),xid) + '''',userproperty.Kfrom) <> 0 or  CHARINDEX('''' + Convert(varchar(50),xid) + '''',userproperty.Kto) <> 0 ";
                }
                else
                {
                    // For other KNum values, all warehouses are also allowed when the login has no
                    // userpower rows and both Kfrom and Kto are '-1'. Because of operator
                    // precedence, this extra clause is ORed with the two CHARINDEX tests.
                    kwheresql = " where CHARINDEX('''' + Convert(varchar(50),xid) + '''',userproperty.Kfrom) <> 0 or  CHARINDEX('''' + Convert(varchar(50),xid) + '''',userproperty.Kto) <> 0"
                        + " or ((select count(*) num from userpower where loginid = '" + SqlLiteral(LoginId) + "') =0 and  "
                        + "userproperty.Kfrom = '-1' and userproperty.Kto = '-1' )";
                }
            }

            // Style 111 formats xdate as yyyy/mm/dd text. That text is both a grouping key and the
            // xdate output column.
            sql.Append(" select jobnumtem.xcode as JobNumber,ptypekey,Convert(varchar(20),datatable.xdate,111) as xdate,pricetable.xtime,");
            sql.Append("(case when pricetype=19 then pricetype else datatable.pricetype end)as pricetype,");
            // returnValue packs eight fields separated by ^: typeid, xtypeid, kxtypeid, online,
            // Ptypeid, customer xid (or '0'), customer code (or '') and read/noread. For example,
            // it can look like 5^1^0^0^12^0^^noread. Callers split on ^, so the order of the
            // fields matters.
            sql.Append("Convert(varchar(20),datatable.typeid) + '^' + Convert(varchar(20),datatable.xtypeid)+ '^' ");
            sql.Append("+ Convert(varchar(20),datatable.kxtypeid) + '^' + Convert(varchar(20),datatable.online)+ '^' ");
            sql.Append("+ Convert(varchar(20),datatable.Ptypeid) + '^'");
            sql.Append("+ Isnull(Convert(varchar(20),BTypeView.xid),'0')+ '^'+ Isnull(BTypeView.xcode,'')+ '^'");
            sql.Append("+Case When datatable.Read = 1 Then 'read' Else 'noread' End as returnValue");
            // pricetable drives the query, and all the view joins are LEFT joins, so missing
            // lookups give NULL. Only the kt join below is an INNER join.
            sql.Append(" from pricetable left join datatable on datatable.typeid=pricetable.typeid ");
            sql.Append("left join jobnumtem on datatable.jobnumid=jobnumtem.xid ");
            sql.Append("left join DataTableKey on datatable.typeid=DataTableKey.typeid ");
            sql.Append("left join SupplierBTypeView on pricetable.BTypeID=SupplierBTypeView.xid ");
            sql.Append("left join BTypeView on datatable.btypeid=BTypeView.xid ");
            sql.Append("left join PTypeView on datatable.Ptypeid=PTypeView.xid ");
            sql.Append("left join STypeView on datatable.STypeid=STypeView.xid ");
            sql.Append("left join KTypeView on datatable.KTypeid=KTypeView.xid");
            // userProperty is joined to each row whose PTypeName text contains that row's own
            // quoted xid. The LoginId "-1" conditions in wheresql test these joined Kfrom/Kto
            // values.
            sql.Append(" left join userProperty on CHARINDEX('''' + convert(varchar(20),userProperty.xid) + '''',userProperty.PTypeName) <> 0 ");
            sql.Append(" left join EmployeeView on EmployeeView.xid=datatable.etypeid ");
            // The INNER JOIN to kt removes datatable rows whose ktypeid is not among the
            // warehouses that kwheresql lets through.
            sql.Append(" inner join (select xid from KTypeView,(select Kfrom,Kto from userproperty) userproperty " + kwheresql + ") kt on kt.xid=datatable.ktypeid");
            sql.Append(" where pricetable.flag=0");
            sql.Append(" and datatable.flag=0" + wheresql);
            sql.Append(" and datatable.online=0" + whereOrder);
            // The GROUP BY repeats the non-aggregated SELECT expressions character for character,
            // as SQL Server requires. Any change to the select list must be copied here.
            sql.Append(" group by jobnumtem.xcode ,ptypekey ,Convert(varchar(20), datatable.xdate, 111) ,pricetable.xtime,");
            sql.Append(" (case when pricetype=19 then pricetype else datatable.pricetype end),");
            sql.Append(" Convert(varchar(20),datatable.typeid) + '^' + Convert(varchar(20),datatable.xtypeid)+ '^' ");
            sql.Append(" + Convert(varchar(20),datatable.kxtypeid) + '^' + Convert(varchar(20),datatable.online)+ '^' ");
            sql.Append(" + Convert(varchar(20),datatable.Ptypeid) + '^'");
            sql.Append(" + Isnull(Convert(varchar(20),BTypeView.xid),'0')+ '^'+ Isnull(BTypeView.xcode,'')+ '^'");
            sql.Append(" +Case When datatable.Read = 1 Then 'read' Else 'noread' End");
            // Rows sort by the yyyy/mm/dd text newest first, then by xtime. Zero-padded text in
            // this format sorts in date order.
            sql.Append(" Order By [xdate] desc,");
            sql.Append(" pricetable.xtime desc ");
            // Query returns a DataSet, and only its first table is returned.
            return SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取商品厂颜类型列表(商品属性名称为自动获取非定死查询字段)
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="strWhere">查询条件(如有单位传入格式为 [1]=0 [2]=0 [3]=0 其余类推 上限20位)</param>
        /// <returns>商品厂颜类型列表</returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            // Pivots PTypeView's Field/Value pairs into the columns [1] to [10], taking MAX of
            // Value for each field number. Field values outside 1 to 10 are ignored.
            DataTable dt = new DataTable();
            System.Text.StringBuilder sql = new StringBuilder();

            // Only the pivoted columns are selected. Any strWhere condition can only refer to [1]
            // to [10].
            sql.Append(@" select [1],[2],[3],[4],[5],[6],[7],[8],[9],[10]
            ");
            // The derived table holds just Field and Value, and PIVOT consumes both. No grouping
            // column remains, so the pivot aggregates all rows into a single row.
            sql.Append(@"from
             (
              select
               [Field], [Value]
              from PTypeView) as pt
             pivot
             (
              Max([Value])
              for [Field]
              in ([1],[2],[3],[4],[5],[6],[7],[8],[9],[10])
             )as p");
            // strWhere is appended as given after the alias p, so it must contain its own WHERE
            // keyword, for example "where [1]=0". A null or empty value adds nothing.
            sql.Append(string.Format(@" {0}", strWhere));
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// 生成商品价格资料表并填充SQLite
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="connectstr">数据库连接</param>
        /// <param name="typeid">生成方式</param>
        /// <param name="EditionName">版本名</param>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // Each database step that reports a negative result ends the method with false. Steps
            // run in order: empty the table, add columns and defaults, insert rows, update
            // datatable, normalise values, run one large update, then optionally copy to SQLite.
            int result = -1;
            bool retool = false;

            StringBuilder sql = new StringBuilder();

            // Deletes every row of PriceType_BasicInfo before it is rebuilt, so the table holds
            // only rows produced by this run.
            sql.Append(" Delete From PriceType_BasicInfo ");
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;
            // Setting Length to 0 empties the same StringBuilder for the next batch. Later
            // sections create a new builder instead, which has the same effect.
            sql.Length = 0;

            #region  数据建初创表
            string txtfeildname = "";
            // Adds ten column groups. The PTypeNN names use a two-digit number while IDn and Txtn
            // do not: i=3 gives PType03ID, PType03Name, PType03Spec, ID3 and Txt3, and i=10 gives
            // PType10ID and ID10.
            for (int i = 1; i < 11; i++)
            {
                if (i < 10)
                    txtfeildname = string.Format("0{0}", i);
                else
                    txtfeildname = string.Format("{0}", i);
                sql.Append(" Alter table PriceType_BasicInfo Add ");
                sql.Append(string.Format(@"  PType{0}ID int null ,PType{0}Name nvarchar(120)  null ,PType{0}Spec nvarchar(120) null , [ID{1}] [int] NULL,[Txt{1}] [nvarchar](120) NULL; "
                   , txtfeildname
                   , i
                   , i));
            }

            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;
            sql.Length = 0;

            // Default constraints are added only for ID1 to ID5 (default 0) and Txt1 to Txt5
            // (default ''). Constraint names repeat the index twice, for example DF_PType2_ID32.
            for (int i = 1; i < 6; i++)
            {
                sql.Append(" Alter Table PriceType_BasicInfo Add ");
                sql.Append(string.Format(@" CONSTRAINT [DF_PType{1}_ID3{0}]  DEFAULT (0) FOR [ID{0}];"
                    + " Alter table PriceType_BasicInfo Add CONSTRAINT [DF_PType{1}_Txt3{0}]  DEFAULT ('') FOR [Txt{0}]  ; ", i, i));
            }

            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;
            sql.Length = 0;

            // These base columns and the PriceTypeID, namestr and istrue columns below must exist
            // before the INSERT and UPDATE statements that name them run.
            sql.Append(" Alter table PriceType_BasicInfo Add ");
            sql.Append(" PTypeID int null ,PTypeName nvarchar(120)  null ,PTypeSpec nvarchar(120) null ; ");
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;
            sql.Length = 0;

            sql.Append(" Alter table PriceType_BasicInfo Add ");
            sql.Append(" PriceTypeID int null ; ");
            sql.Append(" Alter table PriceType_BasicInfo Add ");
            sql.Append(" namestr nvarchar(120) null ; ");
            sql.Append(" Alter table PriceType_BasicInfo Add ");
            sql.Append(" istrue int null ; ");
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;
            sql.Length = 0;
            #endregion
            #region  数据生成
            // Inserts one row for each pricerule entry with istrue=1, pricetypeid 10 or 84 and an
            // online=0 product. PType01ID takes that rule's namestr, and the name and spec of the
            // product with that id are filled in through the b join, or left NULL if there is no
            // match.
            sql.Append(@" Insert Into PriceType_BasicInfo(PTypeID , PTypeName , PTypeSpec , PType01ID , PType01Name , PType01Spec)
                        Select a.ptypeid,a.ptypename,a.ptypespec,a.ptypeis,b.ptypename,b.ptypespec From 
                        (Select pricerule.PTypeID,PTypeview.xname as PTypeName,Ptypeview.Spec as PTypespec,Pricerule.namestr as PTypeIS
                        From pricerule left join ptypeview on pricerule.ptypeid = ptypeview.xid
                        Where istrue = 1 and pricetypeid in (10,84) And PTypeview.online = 0) a left join 
                        (Select PTypeview.xid as Pid,PTypeview.xname as PtypeName,Ptypeview.spec as ptypespec 
                        From PTypeView Where online = 0) b on a.PTypeIS = b.pid");
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;
            sql.Length = 0;

            // Adds a row for every online=0 product, independent of the first insert. It
            // left-joins ten rulesdetail subsets, one for each ruleid from 1 to 10, and each
            // matches when the product itself is that rule's buyptypeid.
            sql.Append(@" Insert Into PriceType_BasicInfo 
                        (PTypeID , PTypeName , PTypeSpec ,PType02ID,PType03ID,PType04ID,PType05ID,PType06ID	,PType07ID	,PType08ID	,PType09ID, 
                        PType10ID , PType02Name,PType02Spec,PType03Name,PType03Spec,PType04Name,PType04Spec,PType05Name,PType05Spec,
                        PType06Name	,PType06Spec	,PType07Name	,PType07Spec	,PType08Name	,PType08Spec	,PType09Name	,PType09Spec,
                        PType10Name	,PType10Spec)
                      Select ptypeview.xid,ptypeview.xname,ptypeview.Spec,
                        ID1,ID2,ID3,ID4,ID5,ID6,ID7,ID8,ID9,ID10,BH1,BH2,BH3,BH4,BH5,BH6,BH7,BH8,BH9,BH10,N1,N2,N3,N4,N5,N6,N7,N8,N9,N10 From Ptypeview Left join 
                      (SELECT	ptypeview.xid as ID1,ptypeview.xname as BH1,
                        ptypeview.Spec as N1 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 1) a  on ptypeview.xid = a.ID1 left join 
                        (SELECT	ptypeview.xid as ID2,ptypeview.xname as BH2,
                        ptypeview.Spec as N2 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 2) b on ptypeview.xid = b.ID2 left join 
                        (SELECT	ptypeview.xid as ID3,ptypeview.xname as BH3,
                        ptypeview.Spec as N3 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 3) c on ptypeview.xid = c.ID3 
                        left join (SELECT	ptypeview.xid as ID4,ptypeview.xname as BH4,
                        ptypeview.Spec as N4 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 4) d on ptypeview.xid = d.ID4 left join 
                        (SELECT	ptypeview.xid as ID5,ptypeview.xname as BH5,
                        ptypeview.Spec as N5 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 5) e on ptypeview.xid = e.ID5 
                        left join (SELECT	ptypeview.xid as ID6,ptypeview.xname as BH6,
                        ptypeview.Spec as N6 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 6) f on ptypeview.xid = f.ID6 left join 
                        (SELECT	ptypeview.xid as ID7,ptypeview.xname as BH7,
                        ptypeview.Spec as N7 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 7) g on ptypeview.xid = g.ID7 left join 
                        (SELECT	ptypeview.xid as ID8,ptypeview.xname as BH8,
                        ptypeview.Spec as N8 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 8) h on ptypeview.xid = h.ID8 left join 
                        (SELECT	ptypeview.xid as ID9,ptypeview.xname as BH9,
                        ptypeview.Spec as N9 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 9) l on ptypeview.xid = l.ID9 left join 
                        (SELECT	ptypeview.xid as ID10,ptypeview.xname as BH10,
                        ptypeview.Spec as N10 FROM rulesdetail left join ptypeview 
                        on rulesdetail.buyptypeid = ptypeview.xid where rulesdetail.ruleid = 10) m on ptypeview.xid = m.ID10 
                        Where ptypeview.online = 0");
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;

            // Sets lrsj to the pricetable date plus a time taken from Versionbyline, or 00:00:00
            // when there is no match. Only datatable rows dated on or after their pricetable date
            // are updated, and the comparison uses style 23 yyyy-mm-dd text.
            sql = new StringBuilder();
            sql.Append(" Update datatable set lrsj = pricetable.xdate+isnull(Versionbyline.xtimetem,'00:00:00') from datatable ");
            sql.Append(" inner join pricetable on datatable.typeid = pricetable.typeid Left join Versionbyline on datatable.pricetype = Versionbyline.xfrom and datatable.xWareHouseID = Versionbyline.Line ");
            sql.Append(" where CONVERT(varchar(100), datatable.xdate, 23) >= CONVERT(varchar(100), pricetable.xdate, 23) "); //更新最新的录入时间
            // The result of this update is not checked, so a failure here does not stop the
            // method.
            SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            #endregion
            #region 数据处理
            sql = new StringBuilder();
            // Builds nine UPDATE statements into one batch for ID1 to ID3. Each index first zeroes
            // IDn for products with online=1 dated before today, then replaces NULL IDn with 0,
            // then blanks Txtn where PTypeID is NULL.
            for (int i = 1; i < 4; i++)
            {
                sql.Append(" Update PriceType_BasicInfo set ");
                // Today is taken from the application's local clock as yyyy-MM-dd text, so the
                // cutoff follows the server's time zone, not the database's.
                sql.Append("ID" + i + "=0 where PTypeID in (select xid from PTypeView where online=1 and xdate<'" + DateTime.Now.ToString("yyyy-MM-dd") + "')");
                sql.Append(" Update PriceType_BasicInfo Set ");
                sql.Append("ID" + i + "=0 where ID" + i + " is null ");
                sql.Append(" Update PriceType_BasicInfo SET ");
                sql.Append("Txt" + i + "='' where PTypeID is null ");
            }
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (result < 0)
                return retool;

            bool booltem = false;
            // Every join is a LEFT join and the PTypeNN-is-null tests sit inside the ON clause for
            // k. So every PriceType_BasicInfo row is updated, and rows with no match in k receive
            // NULLs. For a matched product, PType02 takes the product named by PTypeID1, and
            // ID1/Txt1 through ID5/Txt5 take the products named by PTypeID2 through PTypeID6.
            booltem = SQLDBManger.getDbHelper(DbName).sql_table_run(@"Update a set PType02ID=k.ID1 ,PType02Name=k.BH1 ,PType02Spec=k.N1 ,ID1=k.ID2,Txt1=k.BH2,
                        ID2=k.ID3,Txt2=k.BH3,ID3=k.ID4,Txt3=k.BH4,ID4=k.ID5,Txt4=k.BH5,ID5=k.ID6,Txt5=k.BH6 From PriceType_BasicInfo a left join (Select PTypeView.xid From PTypeView Where online = 0) b 
                        on a.PTypeID = b.xid left join (Select pricerule.PTypeID,PTypeview.xname as PTypeName,Pricerule.namestr as PTypeIS
                        From pricerule left join ptypeview on pricerule.ptypeid = ptypeview.xid
                        Where istrue = 1 and pricetypeid = 111 And PTypeview.online = 0) c on b.xid = c.PtypeID left join 
                        (Select PTypeview.xid as Pid,PTypeview.xname as PtypeName,Ptypeview.spec,ptypeview2.xid as ID1,
                        ptypeview2.xname As BH1,ptypeview2.spec as N1,ptypeview3.xid as ID2,ptypeview3.xname as BH2,ptypeview4.xid as ID3,
                        ptypeview4.xname as BH3,ptypeview5.xid as ID4,ptypeview5.xname as BH4,ptypeview6.xid as ID5,ptypeview6.xname as BH5,
                        ptypeview7.xid as ID6,ptypeview7.xname as BH6 From PTypeView 
                        left join ptypeview  as ptypeview2 on ptypeview.PTypeID1 = ptypeview2.xid
                        left join ptypeview as ptypeview3 on ptypeview.PTypeID2 = ptypeview3.xid
                        left join ptypeview as ptypeview4 on ptypeview.PTypeID3 = ptypeview4.xid
                        left join ptypeview as ptypeview5 on ptypeview.PTypeID4 = ptypeview5.xid
                        left join ptypeview as ptypeview6 on ptypeview.PTypeID5 = ptypeview6.xid
                        left join ptypeview as ptypeview7 on ptypeview.PTypeID6 = ptypeview7.xid
                        Where online = 0) k on c.PTypeIS = k.Pid
                        and PType02ID is null and PType03ID is null and PType04ID is null and PType05ID is null
                        and PType06ID is null");
            // This step reports success through a bool, not a row count, so it is checked
            // separately from the ExecuteSql steps.
            if (!booltem)
                return retool;
            #endregion

            #region 填充SQLite
            // Only typeid "3" copies data to SQLite. Any other value returns true once the SQL
            // Server table has been rebuilt.
            if (typeid == "3")
            {
                string strsql = "";
                bool fillok = false;
                strsql = "select * from PriceType_BasicInfo";
                // Thirteen sources are copied one after another into SQLite tables of the same
                // names. The first failed copy returns false, and the tables copied before it keep
                // their data.
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "PriceType_BasicInfo", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from PTypeView where online=0";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "PTypeView", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from BTypeView where online=0";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "BTypeView", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from KTypeView";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "KTypeView", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from EmployeeView";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "EmployeeView", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from pricetable where flag=0";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "pricetable", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from pricerule";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "pricerule", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from rulesdetail";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "rulesdetail", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from userproperty";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "userproperty", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from syssetting";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "syssetting", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from Profession";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "Profession", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from usergroup";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "usergroup", connectstr, EditionName);
                if (!fillok)
                    return false;
                strsql = "select * from pricetypeview";
                fillok = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strsql, "pricetypeview", connectstr, EditionName);
                if (!fillok)
                    return false;
            }
            #endregion
            // Reached only when every checked step succeeded.
            return true;
        }

        /// <summary>
        /// 生成客户表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="editionname">版本名称</param>
        /// <param name="Parid">上级Id</param>
        /// <param name="UserCode">编号</param>
        /// <param name="FullName">简称</param>
        /// <param name="TelAndAddress">地址</param>
        /// <param name="LinkMan1">联系人</param>
        /// <param name="LinkMobile1">手机</param>
        /// <param name="LinkTel1">电话</param>
        /// <param name="LinkComment1">备注</param>
        /// <param name="pricetype">价格方案</param>
        /// <param name="ETypeID">客户类别</param>
        /// <param name="UpdateReason">审核备注</param>
        /// <param name="Image1">需要指定图片</param>
        /// <param name="Image2">醒目提示</param>
        /// <param name="Image3">整改意见回复1</param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">纬度</param>
        /// <param name="Distance">距离</param>
        /// <param name="LineID">路线</param>
        /// <param name="loginid">登陆员工ID</param>
        /// <returns></returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3,
         string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Returns the new customer's xid, or an empty string when the insert result has no
            // rows or the lookup finds nothing. Follow-up writes run only when an xid was found.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            DataTable sqlToDataTable = new DataTable();
            string bigParentid = "";
            // Takes the TerminalType with the lowest xcode as the Intro value. If TerminalType is
            // empty, Intro stays an empty string.
            string sql1 = @"select top 1 xid as Terminaltype from TerminalType order by xcode";
            DataTable dt11 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            if (dt11.Rows.Count > 0)
            {
                bigParentid = dt11.Rows[0][0].ToString();
            }
            // When internetwh has an xurl1 equal to GatherBTypeID, the value is replaced by that
            // row's xurl2, upper-cased and cut to 30 characters. Otherwise the argument is kept.
            string sql = "select cast(upper(xurl2) as varchar(30)) from internetwh where xurl1='" + SqlLiteral(GatherBTypeID) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                GatherBTypeID = dt.Rows[0][0].ToString();
            }
            // The keys are Btypeview column names. FullName fills xName, linkman, LBTypeID and
            // Bankinfo, and many other columns get fixed empty or zero values.
            dictionary["Intro"] = bigParentid;
            dictionary["ParID"] = Parid;
            dictionary["xcode"] = UserCode;
            dictionary["xName"] = FullName;
            dictionary["linkman"] = FullName;
            dictionary["Address"] = "";
            dictionary["XAddress"] = TelAndAddress;
            dictionary["Area"] = "";
            dictionary["LinkMan1"] = LinkMan1;
            dictionary["LinkSex"] = "";
            dictionary["LinkMobile1"] = "";
            dictionary["DefRight"] = "";
            dictionary["TypeID"] = 0;
            dictionary["Xlock"] = 0;
            dictionary["XkCodeType"] = 0;
            dictionary["LinkComment"] = LinkComment1;
            dictionary["LBTypeID"] = FullName;
            dictionary["CSTypeid"] = "1";
            dictionary["Type"] = "";
            dictionary["area2"] = "";
            dictionary["YouBian"] = "";
            dictionary["Tel1"] = "";
            dictionary["ID1"] = "0";
            dictionary["ID2"] = "0";
            dictionary["Tel"] = LinkTel1;
            dictionary["xmeta"] = "0";
            dictionary["Duty"] = "";
            dictionary["Bank"] = "";
            dictionary["Bankinfo"] = FullName;
            dictionary["savecode"] = "0";
            dictionary["Fax"] = "";//传真为空
            dictionary["Unit"] = "";
            dictionary["memberid"] = "0";
            dictionary["LinkMan2"] = "";
            dictionary["LinkSex1"] = "";
            dictionary["LinkMobile2"] = "";
            dictionary["Tel2"] = "";
            dictionary["DateRight2"] = 0;
            dictionary["ModiUserid"] = 0;
            dictionary["Region"] = 0;
            string returnvalue = "";
            // The returned table is copied, and only its row count is used, to decide whether to
            // look up the new xid.
            sqlToDataTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_food("Btypeview", sqlToDataTable, dictionary).Copy();
            if (sqlToDataTable.Rows.Count > 0)
            {
                // The xid is found by matching both xcode and xName against the escaped UserCode
                // and FullName.
                returnvalue = SQLDBManger.getDbHelper(DbName).sqltoname(" select xid  from Btypeview where xcode='" + SqlLiteral(UserCode) + "' and xName='" + SqlLiteral(FullName) + "'", 0);
            }
            // Any exception in the follow-up writes is swallowed, so the xid found above is still
            // returned. A null Longitude, for instance, throws inside this block.
            try
            {
                if (returnvalue == "")
                {
                    return "";
                }
                else
                {
                    // The follow-up writes go through the interface picked for editionname, which
                    // may differ from this class.
                    BasePhoneInterface phoneint = DBUtility.PhoneInterface.PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    // If the customer already has an update record, it is updated. Otherwise a new
                    // audit record is inserted. TelAndAddress is passed for two address arguments,
                    // and the results of both calls are ignored.
                    if (phoneint.UpdateCustomerifexists(DbName, returnvalue))
                    {
                        if (phoneint.UpdateCustomerupdate(DbName, returnvalue, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                        {

                        }
                    }
                    else
                    {
                        if (phoneint.UpdateCustomerinsertdatashenhe(DbName, "", returnvalue, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                        {

                        }
                    }
                    /*手机增加客户经纬度操作*/
                    if (Longitude.ToString() != "")
                    {
                        // Coordinates are saved only when Longitude is non-empty. Latitude is
                        // passed along without its own check.
                        bool yesno1 = savedata(DbName, returnvalue, Longitude, Latitude);
                    }
                    /*客户的路线*/
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        // A route link is added only when LineID is neither null nor empty.
                        bool yesno2 = insertnewbtypeid(DbName, returnvalue, LineID, loginid);
                    }
                }
            }
            catch { }
            // The xid is returned even when some follow-up writes failed.
            return returnvalue;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL '...' literal: a'b
        /// becomes a''b. Null stays null.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas and returns quoted, escaped items joined by commas, ready for use
        /// inside IN ( ). An empty segment becomes '': 1,,2 gives '1','','2'.
        /// </summary>
        private static string SqlInList(string value)
        {
            string[] items = value.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // Spaces are trimmed first, then surrounding quotes, then spaces are not trimmed
                // again. So  '7'  becomes 7 and then '7', but ' 7' keeps its inner space.
                items[i] = "'" + SqlLiteral(items[i].Trim().Trim('\'')) + "'";
            }
            return string.Join(",", items);
        }
    }
}
