/*
 * Builds SQL text for commodity, customer, image, stock, tag and class-link tables by string
 * concatenation, then runs it through the helper that SQLDBManger.getDbHelper returns for the
 * named database. Most caller strings go through EscapeSqlLiteral before being placed inside
 * quoted literals. The paged readers set their ref count from a first query and then run a second
 * query with limit/offset. Writers return what ExcueNoQuery reports, and InsertImages adds up the
 * statements that succeed. Nothing is kept between calls except what is in the database.
 */
using System;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName { 
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value can sit between quotes in a SQL literal, for
        /// example O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            // ptypeid must not be null, because the ToString call below would throw
            // NullReferenceException.
            ptypeid = EscapeSqlLiteral(ptypeid);
            StringBuilder propertySQL = new StringBuilder();//扩展属性SQL
            // The filter, the ordering and the limit are added only when ptypeid is not blank;
            // with a blank ptypeid every matching row comes back unordered and unlimited.
            if (ptypeid.ToString().Trim() != "")
            {
                // numcount is parsed only in this branch, with the invariant culture, so a
                // non-integer text throws FormatException; for example "5" ends the clause with
                // "limit 5;".
                int limitCount = int.Parse(numcount, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                propertySQL.Append("and f.IType in(2,3) and b.fvalue in(select btypeid from Tb_ClassRelationship where ptypeid = '" + ptypeid + "') ORDER BY e.iorder ASC limit " + limitCount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";");
            }

            StringBuilder searchSql = new StringBuilder();
            // propertySQL is appended straight after "a.state = 1 ", so it must start with "and";
            // || is SQL string concatenation, which puts ";0;" in front of each FCode, and the
            // empty-string columns are fixed placeholders.
            searchSql.Append(@"
                select '' as IsEdit,b.btypeid as binditems,'' as gysimport,'' as import,'' as hotsale,a.nub as NuB,e.iorder as IOrder,c.classname as ClassName,d.classname as Types,';0;'||a.fcode as FCode,a.fpurchase as FPurchase,a.fsale as FSale,
                a.funit as FUnit,a.fbcount as FBCount,a.fcount as FCount,a.fdescribe as FDescribe,a.fstanda as FStanda,a.fmodel as FModel from Tb_CommodityInfo a inner join Tb_ClassRelationship b on a.nub = b.ptypeid left join Tb_ClassInfo c on a.classid = c.nub left join Tb_ClassInfo d on b.btypeid = d.nub inner join Tb_PropertyInfo_Edition f on f.belongnub=a.nub left join Tb_Edition e on e.state = 1 and e.btypeid = b.btypeid 
                where c.state = 1 and a.state = 1 " + propertySQL + @"");
            string sql = searchSql.ToString();
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// Runs three separate "insert … select … limit 1" statements keyed on typeid and returns
        /// how many of them affected rows, so the result is 0 to 3.
        /// </summary>
        public override int InsertImages(string typeid, string DBName)
        {
            typeid = EscapeSqlLiteral(typeid);
            int count = 0;
            StringBuilder kssql = new StringBuilder();
            // Copies one relationship row whose btypeid is typeid, gives it a fixed btypeid and a
            // new key made by putting 'SB_0_' in front of the old nub.
            kssql.Append("insert into Tb_ClassRelationship(nub,ptypeid,btypeid) select 'SB_0_'||nub,ptypeid,'P_201406220000520482437' from Tb_ClassRelationship where btypeid = '" + typeid + "' limit 1;");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(kssql.ToString()) > 0)
            {
                count += 1;
            }
            {
                StringBuilder sql = new StringBuilder();
                // The left join still yields a row when the relationship has no image; its text
                // columns then become '-' joined to NULL, which is NULL in standard SQL, while the
                // key is 'SB_0_' plus the relationship nub.
                sql.Append("insert into Tb_Images(nub,fcode,fdescribe,values1,values2,IsUpload,parid,btypeid,ictype,submitname) select 'SB_0_'||r.nub,r.ptypeid,'-'||i.fdescribe,'-'||i.values1,'-'||i.values2,'0',i.parid,r.ptypeid,'0',null from Tb_ClassRelationship r left join Tb_Images i on i.btypeid = r.btypeid where r.btypeid = '" + typeid + "' limit 1;");
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString()) > 0)
                {
                    count += 1;
                }
                {
                    StringBuilder auxsql = new StringBuilder();
                    // Copies one auxiliary row for typeid, keyed 'D_0_' plus its nub, with both
                    // ptypeid and btypeid taken from the joined relationship's ptypeid.
                    auxsql.Append("insert into Tb_Auxiliary(nub,ptypeid,btypeid,parid) select 'D_0_'||x.nub,r.ptypeid,r.ptypeid,x.parid from Tb_Auxiliary x left join Tb_ClassRelationship r on r.btypeid = x.btypeid where x.btypeid = '" + typeid + "' limit 1;");
                    if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(auxsql.ToString()) > 0)
                    {
                        count += 1;
                    }
                }
            }
            return count;
        }


        public override DataTable GetUnitName(string typeid, string DBName)
        {
            typeid = EscapeSqlLiteral(typeid);
            // Returns an empty table when no active class has this nub.
            string sql = string.Format(@" 
             select classname as ClassName ,nub  from Tb_ClassInfo  where nub ='{0}' and state=1 ", typeid);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }


        /// <summary>
        /// Runs a count query into count and then a page query; both use the same filter and fixed
        /// customer conditions, and the offset receives page unchanged.
        /// </summary>
        public override DataTable GetCustomersInfo(int page, int pagesize, ref   int count, string typeid, string leveal, string DBName)
        {
            typeid = EscapeSqlLiteral(typeid);
            StringBuilder propertySQL = new StringBuilder();//扩展属性SQL
            // The default filter keeps customers whose binding fvalue is one of the btypeid values
            // listed under typeid, with item types 2 or 3.
            propertySQL.Append("and bindinfo.itype in(2,3) and bindinfo.fvalue in(select btypeid from Tb_ClassRelationship where ptypeid = '" + typeid + "') order by E.iorder ASC");
            // leveal only chooses the mode: when it is non-empty, the text search uses typeid, not
            // leveal, as the search term.
            if (!string.IsNullOrEmpty(leveal) && leveal != "")
            {
                // Clearing the builder makes the search clause replace the default filter instead
                // of being added to it.
                propertySQL.Remove(0, propertySQL.Length);
                propertySQL.Append(" and (Customer.fAnnotate like '%" + typeid + "%' or Customer.Fname like '%" + typeid + "%') order by E.iorder asc ");
                propertySQL.Append(" ,bindinfo.nub asc ");
            }
            StringBuilder sql = new StringBuilder();
            sql.Append("select count(*) from (");
            sql.Append("select distinct (select max(iorder) from Tb_Edition where Tb_ClassRelationship.btypeid = Tb_Edition.btypeid) as maxiorder,(select min(iorder) from Tb_Edition where Tb_ClassRelationship.btypeid = Tb_Edition.btypeid) as miniorder,E.iorder,Customer.NuB sid,E.balance klye,Customer.FBalance ye, Customer.FYear year,Customer.FMonth month,Customer.FDay day,'样式' as hotsale,'' as awardstype,'' as awardsname  ");
            sql.Append(" ,Customer.Fname wltname,Customer.Ftypename wlttype ");
            sql.Append(" ,(case when Customer.Factive = 'true' then '启用' when Customer.Factive = 'false' then '禁用' else '' end) wltstate ");
            sql.Append(" ,fsigning wltdj,Customer.wldw,Customer.lxdh ");
            sql.Append(" ,(select ClassName from Tb_ClassInfo where nub=Customer.FFGW)wltremark ");
            sql.Append(" ,Customer.zjm wlthfzz,Customer.FPrincipal lxr,Customer.FPhone telephone");
            sql.Append(" ,Customer.FAddress address,Customer.FAnnotate remark,Customer.FRegTime regtime ");
            sql.Append(" ,''isedit,''useras,(select min(nub) from Tb_ClassRelationship where bti=Customer.nub and btypeid=E.btypeid) as minnub  ");

            sql.Append(" from Tb_XFTCustomerInfo Customer left join Tb_ClassRelationship ");
            // Joins each customer only to its relationship row with the greatest nub among those
            // whose bti is that customer.
            sql.Append(" on Tb_ClassRelationship.nub=(select max(nub) from Tb_ClassRelationship where bti=Customer.nub) ");
            sql.Append(" left join Tb_PropertyInfo_Edition bindinfo on bindinfo.belongnub=Customer.nub ");
            sql.Append(" left join Tb_Edition E on ptypeid = E.btypeid where E.state = 1 ");
            // Keeps only customers whose FFGW equals the fixed key and that are linked to the
            // fixed btypeid; {0} receives propertySQL, so this literal text must hold no other
            // braces or string.Format throws FormatException.
            sql.Append(" and Customer.FFGW ='DWZ_2014081751440623' and '201403031133522843969'in(select btypeid from Tb_ClassRelationship where bti=Customer.nub) {0})t ");
            string strsql = string.Format(sql.ToString(), propertySQL);
            // The cast unboxes, so GetFirstCell must return a boxed int here; any other numeric
            // type throws InvalidCastException.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select E.iorder,Customer.FBalance ye,bindinfo.fvalue bindnub,Customer.NuB sid, Customer.FYear year,Customer.FMonth month,Customer.FDay day,'样式' as hotsale,'' as awardstype,'' as awardsname  ");
            strSql.Append(" ,Customer.Fname wltname,Customer.Ftypename wlttype ");
            strSql.Append(" ,(case when Customer.Factive = 'true' then '启用' when Customer.Factive = 'false' then '禁用' else '' end) wltstate ");
            strSql.Append(" ,fsigning wltdj,Customer.wldw,Customer.lxdh ");
            strSql.Append(" ,(select ClassName from Tb_ClassInfo where nub=Customer.FFGW)wltremark ");
            strSql.Append(" ,Customer.zjm wlthfzz,Customer.FPrincipal lxr,Customer.FPhone telephone");
            strSql.Append(" ,Customer.FAddress address,Customer.FAnnotate remark,Customer.FRegTime regtime ");
            strSql.Append(" ,''isedit,''useras,(select min(nub) from Tb_ClassRelationship where bti=Customer.nub and btypeid=E.btypeid) as minnub from Tb_XFTCustomerInfo Customer ");
            strSql.Append(" left join Tb_ClassRelationship on Tb_ClassRelationship.nub=(select max(nub) from Tb_ClassRelationship where bti=Customer.nub) ");
            strSql.Append(" left join Tb_PropertyInfo_Edition bindinfo on bindinfo.belongnub=Customer.nub left join Tb_Edition E on ptypeid = E.btypeid where E.state = 1  and Customer.FFGW='DWZ_2014081751440623' and '201403031133522843969'in(select btypeid from Tb_ClassRelationship where bti=Customer.nub) ");
            strSql.Append(" and Customer.FFGW ='DWZ_2014081751440623' {0} ");
            // The offset is a row offset and not a page number: page 20 with pagesize 10 returns
            // rows 21 to 30 of the ordered result.
            strSql.Append(")where 1=1 limit {1} offset {2}");
            string pageSql = string.Format(strSql.ToString(), propertySQL, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(pageSql).Tables[0];
        }

        /// <summary>
        /// Updates the coordinates and the local timestamp of the fixed-FFGW customers linked to
        /// typeid; Lat goes into FAddExtent and Long into FAddLongitude.
        /// </summary>
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            Lat = EscapeSqlLiteral(Lat);
            Long = EscapeSqlLiteral(Long);
            typeid = EscapeSqlLiteral(typeid);
            string updatesql = "update Tb_XFTCustomerInfo set FAddExtent='" + Lat + "',FAddLongitude='" + Long + "',times='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where FFGW='DWZ_2014081751440623' and nub in (select bti from Tb_ClassRelationship where btypeid='" + typeid + "');";
            int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updatesql);
            // When no row was updated, a new customer row is inserted with typeid itself as its
            // nub, and the returned count comes from that insert.
            if (result == 0)
            {
                string inssql = "";
                inssql = "insert into Tb_XFTCustomerInfo(nub,FAddExtent,FAddLongitude,times)values('" + typeid + "','" + Lat + "','" + Long + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(inssql);
            }
            return result;
        }


        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The ptypeid column holds a root class nub only for rows whose levelnub is '0' and is
            // NULL otherwise; icount counts the relationships under the edition, icountwlt counts
            // customers passing the same fixed filters as GetCustomersInfo, and the where test on
            // b.state drops classes with no edition.
            strSql.Append("select a.nub,levelnub,(select nub from Tb_ClassInfo where coalesce(FFGW,'') = '' and b.levelnub = '0' and IsCount = '0'  limit 1) as ptypeid,a.Classname as name,a.ClassInfo as title,b.state,(select count(*) from Tb_ClassRelationship where btypeid = b.nub) as icount,(select count(*) from Tb_XFTCustomerInfo c where c.nub in (select bti from Tb_ClassRelationship where btypeid = b.nub) and FFGW='DWZ_2014081751440623' and '201403031133522843969' in(select btypeid from Tb_ClassRelationship where bti=c.nub)) as icountwlt from Tb_ClassInfo as a left join Tb_Edition as b on a.nub=b.btypeid where a.FIsCode = '0' and b.state = '1' order by icountwlt desc");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];


        }


        /// <summary>
        /// Inserts a new customer row keyed by btypeid, with longitude in FAddLongitude and
        /// latitude in FAddExtent, the same mapping that SaveLatLong and UpdateResolutionAddress
        /// use.
        /// </summary>
        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            btypeid = EscapeSqlLiteral(btypeid);
            Longitude = EscapeSqlLiteral(Longitude);
            Latitude = EscapeSqlLiteral(Latitude);
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into Tb_XFTCustomerInfo(nub,FAddLongitude,FAddExtent,times) ");
            sql.AppendFormat(" values('{0}','{1}','{2}','{3}')", btypeid, Longitude, Latitude, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }


        /// <summary>
        /// Updates every customer row whose nub equals btypeid and returns the number of rows
        /// affected, so 0 means no row has that key.
        /// </summary>
        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            btypeid = EscapeSqlLiteral(btypeid);
            Longitude = EscapeSqlLiteral(Longitude);
            Latitude = EscapeSqlLiteral(Latitude);
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(" update Tb_XFTCustomerInfo set FAddExtent='{0}',FAddLongitude='{1}',times='{2}'", Latitude, Longitude, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sql.Append("where  nub='" + btypeid + "' ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }


        /// <summary>
        /// Returns the number of rows for this nub whose two coordinate columns pass the inequality
        /// tests; NULL coordinates never pass, because a comparison with NULL is not true.
        /// </summary>
        public override int isResolutionAddress(string btypeid, string DBName)
        {
            btypeid = EscapeSqlLiteral(btypeid);
            StringBuilder sql = new StringBuilder();
            sql.Append("select * from Tb_XFTCustomerInfo  where nub='" + btypeid + "' and FAddLongitude !='' and FAddExtent !=' '   ");
            DataTable result = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return result.Rows.Count;

        }

        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            value1 = EscapeSqlLiteral(value1);
            value2 = EscapeSqlLiteral(value2);
            typeid = EscapeSqlLiteral(typeid);
            // Both statements go in one command separated by ";", so any stock rows for typeid are
            // replaced by exactly one new row.
            string sql = "delete from Tb_Stock where btypeid = '" + typeid + "';";
            sql = sql + "insert into Tb_Stock(btypeid,values1,values2) values('" + typeid + "','" + value1 + "','" + value2 + "')";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }


        /// <summary>
        /// Chooses one of three filters: a csearch text match when search is set, otherwise links
        /// under parid with item types 2 or 3, or, when contion is non-empty, item type 4 bound to
        /// typeid itself.
        /// </summary>
        public override System.Data.DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            parid = EscapeSqlLiteral(parid);
            typeid = EscapeSqlLiteral(typeid);
            search = EscapeSqlLiteral(search);
            string propertySQL = "";//扩展属性SQL
            if (!string.IsNullOrEmpty(search))
            {
                propertySQL = " and csearch like'%" + search + "%' and csearch like'%" + search + "%' group by ptypeid ";
            }
            else
            {
                propertySQL = " and f.IType in(2,3) and b.parid='" + parid + "' and b.btypeid in(SELECT classid from Tb_PropertyLinkClass_Edition where rid='" + typeid + "' and belongnub!='L_P_201505111936079')";
                // contion is only tested for emptiness and is never put into the SQL.
                string _contion = contion;
                if (!string.IsNullOrEmpty(_contion) && _contion != "")
                {
                    propertySQL = " and f.IType in(4) and  b.btypeid='" + typeid + "' and b.btypeid in(SELECT classid from Tb_PropertyLinkClass_Edition where rid='" + typeid + "' and belongnub!='L_P_201505111936079')";
                }
            }
            // fsort walks the FFGW parent chain three levels up from a.fsort, so it names the
            // great-grandparent class, and getSortname is that class's parent; the right join to
            // Tb1 followed by the classtype.state test keeps only commodities with a matching
            // ptypeid and an active class, and the outer left join adds one row per relationship,
            // whose nub is exposed as IId.
            string sql = @"select *,b.nub as IId from (
	            select a.nub,a.classid,a.state,a.hotsale,a.assorted,a.fcode,a.fpurchase,a.fsale,a.funit,a.fbcount,a.fcount,a.fdescribe,a.fstanda,a.fmodel
                ,a.updatetime,fsort.classname as fsort,classtype.classname as classtype,getSortname.classname as getSortname
            from Tb_CommodityInfo as a
            left join Tb_ClassInfo xse_1 on xse_1.nub=a.fsort
            left join Tb_ClassInfo xse_2 on xse_2.nub=xse_1.FFGW
            left join Tb_ClassInfo xse_3 on xse_3.nub=xse_2.FFGW
            left join Tb_ClassInfo xse_4 on xse_4.nub=xse_3.FFGW
            left join Tb_ClassInfo as fsort on fsort.nub = xse_4.nub
            right join (select distinct(b.ptypeid) from Tb_ClassInfo c right join Tb_ClassRelationship b on(b.ptypeid=c.nub) right join Tb_ClassInfo e on(e.nub=b.btypeid) right join Tb_PropertyInfo_Edition f on (f.belongnub=c.nub) where c.need = 1 {0})Tb1 on(Tb1.ptypeid=a.nub)
            left join Tb_ClassInfo as classtype on(classtype.nub=a.classid)
            left join Tb_ClassInfo as getSortname on(getSortname.nub=fsort.FFGW)
            where classtype.state=1
            )Tb_CommodityInfo left join  Tb_ClassRelationship b on b.ptypeid=Tb_CommodityInfo.nub
            order by nub asc";
            string strsql = string.Format(sql, propertySQL);
            // The count comes from loading the whole unpaged result and counting its rows.
            count = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0].Rows.Count;
            // Builds a new format string around sql, whose own {0} still receives propertySQL,
            // while {1} and {2} receive the page size and the row offset.
            sql = string.Format("select * from (" + sql + ")s where nub != '' limit {1} offset {2}", propertySQL, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取商品、图片类型
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The condition bclass='ShopModel_99' limits the inner set to that one class at most;
            // levelnub is NULL when no lb 4 row shares the nub, and the outer order by a.nub
            // replaces the inner iorder ordering.
            strSql.Append("select a.*,b.levelnub from (select '' as classinfo, nub,classname as name from Tb_ClassInfo where nub in(select bclass from Tb_ClassType where  lb = 99966 and state =1 and isview =0 and bclass='ShopModel_99')  and isview=0 and state=1 order by iorder) as a left join (select levelnub,nub from Tb_ClassInfo where lb = 4) as b on a.nub = b.nub order by a.nub");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        public override string GetTagsName(string ptypeid, string DBName)
        {
            ptypeid = EscapeSqlLiteral(ptypeid);
            StringBuilder sql = new StringBuilder();
            string str = "";
            // Picks every class of any lb that is not linked to ptypeid; in standard SQL, a NULL
            // ClassId in the subquery makes "not in" match no rows at all.
            sql.Append("select * from Tb_ClassInfo where nub not in(select ClassId from Tb_PropertyLinkClass_Edition where rId = '" + ptypeid + "')");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Joins the names with a full-width comma, for example A and B give "A，B，",
                    // which TrimEnd turns into "A，B"; no rows give an empty string.
                    str = str + dt.Rows[i]["ClassName"].ToString() + "，";
                }
            }
            return str.TrimEnd('，');
        }
        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is put in raw and unescaped, so it must be SQL text starting with "and";
            // the count query and the page query share it, and page is again a row offset.
            string strsql = string.Format("select count(*) from (select a.ClassName as classname,a.FComment as comment,' ' as isedit,a.nub as nub,a.ClassInfo as classinfo from Tb_ClassInfo as a   where  a.State = 1 and lb =2 {0})z", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);
            string sql = string.Format("select a.ClassName as classname,a.FComment as comment,' ' as isedit,a.nub as nub,a.ClassInfo as classinfo from Tb_ClassInfo as a   where  a.State = 1 and a.lb =2 {0} limit {1} offset {2}", strWhere, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int TagsIsExitsts(string classname, string DBName)
        {
            classname = EscapeSqlLiteral(classname);
            StringBuilder sql = new StringBuilder();
            // Matches the exact name among tag rows (lb 2) whose FIscode is not '0'; rows inserted
            // by UpdateTags carry '1' and so are counted.
            sql.Append("select *from Tb_ClassInfo where ClassName='" + classname + "' and lb=2 and FIscode!='0'");
            DataTable _dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return _dt.Rows.Count;
        }

        public override int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            nub = EscapeSqlLiteral(nub);
            classname = EscapeSqlLiteral(classname);
            comment = EscapeSqlLiteral(comment);
            // Any operation other than "0", including null, takes the update branch.
            if (operation == "0")
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("insert into Tb_ClassInfo(nub,classname,FComment,fiscode,lb,ffgw,iorder,isview,state,times,introduction,levelnub)");
                // A new tag gets the caller's nub, lb 2, the fixed parent 'ShopModelType_1', state
                // 1 and the current local time.
                sql.Append(" values('" + nub + "','" + classname + "','" + comment + "','1',2,'ShopModelType_1',0,0,1,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','',0)");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());

            }
            else
            {
                StringBuilder sql = new StringBuilder();
                // The update matches on nub alone and does not check that the row has lb 2.
                sql.Append("update Tb_ClassInfo set classname='" + classname + "',FComment='" + comment + "',times='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where nub='" + nub + "'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
            }
        }

        public override int DeleteTags(string nub, string DBName)
        {
            nub = EscapeSqlLiteral(nub);
            StringBuilder sql = new StringBuilder();
            // Only a row with this nub and lb 2 is removed; a nub that names a non-tag class
            // deletes nothing and gives 0.
            sql.Append("delete from Tb_ClassInfo where nub='" + nub + "' and lb=2 and exists (select nub from Tb_ClassInfo where nub= '" + nub + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            ptypeid = EscapeSqlLiteral(ptypeid);
            StringBuilder sql = new StringBuilder();
            // Removes every link whose rId is ptypeid, whatever its ClassId.
            sql.Append("delete from Tb_PropertyLinkClass_Edition where rId ='" + ptypeid + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());

        }

        /// <summary>
        /// 判断是否存在属性关系
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="classid"></param>
        /// <returns></returns>
        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            ptypeid = EscapeSqlLiteral(ptypeid);
            classid = EscapeSqlLiteral(classid);
            StringBuilder sql = new StringBuilder();
            // Returns the number of link rows for this pair; nothing here prevents duplicates, so
            // the count can be above 1.
            sql.Append("select *from Tb_PropertyLinkClass_Edition where rId='" + ptypeid + "' and classid='" + classid + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            nub = EscapeSqlLiteral(nub);
            ptypeid = EscapeSqlLiteral(ptypeid);
            classid = EscapeSqlLiteral(classid);
            StringBuilder sql = new StringBuilder();
            // Inserts one link with an empty description and fvisible 0 and does no existence
            // check of its own, which ExistsRelationship can provide.
            sql.Append("insert into Tb_PropertyLinkClass_Edition(nub,rId,ClassId,fdescribe,fvisible) ");
            sql.Append(" values('" + nub + "','" + ptypeid + "','" + classid + "','',0)");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }
    }
}
