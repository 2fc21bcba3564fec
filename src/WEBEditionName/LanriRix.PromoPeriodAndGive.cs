/*
 * Keeps promotion working tables in the iesys01 database in step with HR and price data from
 * erp2008 and ifxgstoregw, by building SQL text and running it through the helper that
 * SQLDBManger.getDbHelper returns for the given DBName. Before reading or writing, most entry
 * points call the Create* methods; their results are discarded. Publishing goes through
 * AddSavePeriod or EditSavePeriod, which run SavePromoStock, SavePromoBtype and SavePromoEmploee
 * first. They then call SavePromoPtype while building the promo row, so its update runs before the
 * promo insert or update. ImportWaysOfGivingData turns AppBillNumber rows into AppBillh headers
 * and, for matching rows, calls the per-table insert helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>满足类型条件，带出不符合条件的员工</summary>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            // Every exception in this block, such as a segment with no comma, is caught below and
            // reported as false; GetPromoEtype then returns an empty table.
            try
            {
                // Each ';'-separated segment carries an employee level before its first comma. For
                // "3,x;5,y" the levels are 3 and 5.
                string[] strs = btypeid.Split(';');
                string sqlemp = string.Empty;

                for(int i=0;i<strs.Length;i++)
                {
                    // IndexOf returns -1 when a segment has no comma, so Substring throws and the
                    // method returns false.
                    string strstr = strs[i].Substring(0,strs[i].IndexOf(','));
                    // For the level "ALL", the segment adds a single top-1 employee id instead of
                    // a level filter.
                    if ("ALL" == strstr)
                    {
                        sqlemp += string.Format("select top 1 evi_eruid Eviidu from erp2008.dbo.EmployeeInfo where evi_IsCorp=0");
                    }
                    else
                    {
                        // Only the first segment starts with a plain select; later ones are
                        // appended with union. For "3,x;5,y" this yields the ids with evi_level >=
                        // '3' united with those with evi_level >= '5'.
                        if (i == 0)
                        {
                            sqlemp += string.Format("select evi_eruid Eviidu from erp2008.dbo.EmployeeInfo where evi_IsCorp=0 and evi_level>='{0}'", EscapeSqlLiteral(strstr));
                        }
                        else
                        {

                            sqlemp += string.Format("union select evi_eruid from erp2008.dbo.EmployeeInfo where evi_IsCorp=0 and evi_level>='{0}'", EscapeSqlLiteral(strstr));
                        }
                    }
                }
                // Finds the distinct employer ids (eerpidu) of the bill's listed employees who
                // have zaiz = 0 and whose evi_eruid is not in the level set built above. The level
                // set is embedded as the NOT IN subquery.
                string sqlcom = string.Format("select ee.eerpidu PuTyID from iesys01.dbo.employNameDetailTable de inner join iesys01.dbo.employNameTable e on e.ename=de.ename inner join erp2008.dbo.employeeInfo ei on ei.evi_eruid=e.evi_eruid and e.zaiz=0 inner join erp2008.dbo.employerTable ee on ee.etyp_sh=de.btypenumber where de.billnumber ='{1}' and not e.evi_eruid in ({0}) group by ee.eerpidu", sqlemp, EscapeSqlLiteral(billNid));
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlcom).Tables[0];
                // No employees fall outside the level set, so nothing is inserted and the check
                // counts as passed.
                if (dt == null || dt.Rows.Count < 1)
                {
                   return true;
                }
                string sqlinsert = string.Empty;
                // Builds one INSERT per result row into promoEType and sends them all as one
                // batch. The method succeeds only if the helper reports more than zero affected
                // rows.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    sqlinsert += string.Format("insert iesys01.dbo.promoEType([billnumber],[typeid],[snoteid],[btypeid],[edate]) values ('{0}',{1},{2},{3},'{4}');", EscapeSqlLiteral(billNid), dt.Rows[j]["PuTyID"], dt.Rows[j]["Eviidu"], dt.Rows[j]["puid"], dt.Rows[j]["edate"]);    
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlinsert) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>按照条件筛选符合条件的记录</summary>
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Makes sure the promoEType table is available before it is read. The returned flag is
            // not checked.
            bool createPromoEtype = CreatePromoEtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // The employee check only runs when a type filter is given. A failed check returns
                // an empty table, and count is left unchanged.
                if (!GetNoEmployee(btypeid, billNid, DBName))
                {
                    return DataTableHolder.Empty;
                }
            }
            // Row numbering uses a constant ORDER BY, so rows are numbered in whatever order the
            // server returns them. With pagesize 20 and page 3, the page holds rows 41 to 60.
            string sql = string.Format("select b.ename,b.evi_level,b.On_job_time,b.typename,b.eid,b.edept,b.zaiz,b.etel from (select dz.*,row_number() over(order by (select 1)) as num from (select ename,evi_level,CONVERT(varchar(10), On_job_time, 120) On_job_time ,typename,eid,edept,zaiz,etel from iesys01.dbo.promoEType as pe where billnumber='{2}') as dz) as b where num between {0}*({1}-1)+1 and {0}*{1};", pagesize, page, EscapeSqlLiteral(billNid));
            string sqlCount = string.Format("select count(0) from iesys01.dbo.promoEType as pe where billnumber='{0}' ", EscapeSqlLiteral(billNid));
            // count is the bill's full row count in promoEType, independent of the page requested.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
            
        /// <summary>删除选中的记录</summary>
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            // The typeid argument is matched against the snoteid column. The result is true only
            // if at least one row was deleted.
            string sql = string.Format("delete from iesys01.dbo.promoEType where snoteid='{0}' and billnumber='{1}';", EscapeSqlLiteral(typeid), EscapeSqlLiteral(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary> 第二次点击发布进入该方法 </summary>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            // All five promotion tables are prepared before the bill's promoPtype rows are
            // completed and copied.
            bool createPromo = CreatPromoStock(DBName);
            bool createPromoBtype = CreatePromoBtype(DBName);
            bool creatpromoType = CreatePromoPtype(DBName);
            bool createPromoEtype = CreatePromoEtype(DBName);
            bool createpromoList = CreatePromoPtype_List(DBName);

            // Fills astorenid only on rows still null. The value is the highest storenid among the
            // bill's promoStock rows (0 when there are none) plus a ROW_NUMBER term.
            string sql = string.Format("update iesys01.dbo.promoPtype set astorenid=(select isnull(max(storenid),0)+ROW_NUMBER() over(order by (select 1) )  from iesys01.dbo.promoStock  where billnumber='{0}') where billnumber='{0}' and astorenid is null;", EscapeSqlLiteral(billNumberID));

            // Missing astoreid and atypeid are defaulted to 0 here. BoolPtomoPtype later detects
            // those rows by that 0.
            sql += string.Format("update iesys01.dbo.promoPtype set astoreid = 0  where billnumber = '{0}' and astoreid is null ; ", EscapeSqlLiteral(billNumberID));

            sql += string.Format("update iesys01.dbo.promoEType set atypeid = 0 where billnumber='{0}' and atypeid is null; ;", EscapeSqlLiteral(billNumberID));

            sql += string.Format("update iesys01.dbo.promoPtype set atypeid = 0  where billnumber = '{0}' and atypeid is null; ", EscapeSqlLiteral(billNumberID));
            // Copies the bill's promoPtype rows whose Id is still null back into promoPtype. It
            // runs last in the same batch, so the copies carry the defaults set above.
            sql += string.Format(@"insert into iesys01.dbo.promoPtype
                                                        ( [billnumber]
	                                                           ,[gid]
	                                                           ,[tid]
	                                                           ,[astoreid]
	                                                           ,[astorenid]
	                                                           ,[atypeid]
	                                                           ,[minprice]
	                                                           ,[maxprice]
	                                                           ,[acondi]
	                                                           ,[afavourable]
	                                                           ,[point]
	                                                           ,[remark]
	                                                           ,[iserror]
	                                                           ,[PLUNO])
                                                               (
                                                                   select [billnumber]
		                                                          ,[gid]
		                                                          ,[tid]
		                                                          ,[astoreid]
		                                                          ,[astorenid]
		                                                          ,[atypeid]
		                                                          ,[minprice]
		                                                          ,[maxprice]
		                                                          ,[acondi]
		                                                          ,[afavourable]
		                                                          ,[point]
		                                                          ,[remark]
		                                                          ,[iserror]
		                                                          ,[PLUNO] from iesys01.dbo.promoPtype where billnumber='{0}' and [Id] is null
                                                                );", EscapeSqlLiteral(billNumberID));
            // The whole batch of updates and the insert is sent in one call. The result is true
            // when the helper reports a positive affected count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Reports whether any promoPtype row of the bill still has astorenid or atypeid equal to
        /// 0, for example a row defaulted by InsertIntoPromo.
        /// </summary>
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            // COUNT through GetFirstCell gives a single number, and any value above 0 means at
            // least one such row exists.
            string sql = string.Format("select count(0) from iesys01.dbo.promoPtype where billnumber='{0}' and (astorenid=0 or atypeid= 0)", EscapeSqlLiteral(billNumberId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }

        /// <summary>执行发布语句</summary>
        public override bool AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            bool createPromo = CreatPromoStock(DBName);
            bool createPromoBtype = CreatePromoBtype(DBName);
            bool creatpromoType = CreatePromoPtype(DBName);
            bool createPromoEtype = CreatePromoEtype(DBName);
            bool createpromoList = CreatePromoPtype_List(DBName);


            // The three Save* calls refresh stock, business-type and employee rows first. Each
            // returns true no matter how many rows it touched.
            bool PromoStockSave = SavePromoStock(billnumberId, DBName);
            bool PromoBtypeSave = SavePromoBtype(billnumberId, DBName);
            bool PromoEmploeeSave = SavePromoEmploee(billnumberId, DBName);


            // ptcount is the number of comma-separated entries in check. "A,B,C" gives 3, and an
            // empty string still gives 1 because Split returns one element.
            string[] Plu = check.Split(',');
            // Arguments map to placeholders out of order: txtbfullname goes through
            // erp2008.dbo.fAJtoHZ into pcname, billNid becomes pname, and {11} takes the count
            // from SavePromoPtype. That call runs while the arguments are built, before this
            // insert. New rows start with astate 'N' and pdelete 0.
            string sql = string.Format(@"insert iesys01.dbo.promo([billnumber]
                                                                  ,[astate]
                                                                  ,[pname]
                                                                  ,[psetter]
                                                                  ,[psetdate]
                                                                  ,[pstartdate]
                                                                  ,[penddate]
                                                                  ,[ptcount]
                                                                  ,[ptno]
                                                                  ,[pstartstr]
                                                                  ,[pendstr]
                                                                  ,[premarket]
                                                                  ,[pcname]
                                                                  ,[premark],[plTime],[pdelete])
                                       values('{0}','N','{1}','{3}','{4}','{5}','{6}',{7},'{8}','{9}','{10}','{11}',(select erp2008.dbo.fAJtoHZ ('{2}',1)),'{12}','{13}',0);", EscapeSqlLiteral(billnumberId), EscapeSqlLiteral(billNid), EscapeSqlLiteral(txtbfullname), EscapeSqlLiteral(loginid), DateTime.Now.ToShortDateString().Replace("-", "/"), EscapeSqlLiteral(pmStartDate), EscapeSqlLiteral(pmEndDate), Plu.Length, EscapeSqlLiteral(check), EscapeSqlLiteral(strdatename), EscapeSqlLiteral(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlLiteral(rsRemark), DateTime.Now);
            // The result is true only when the promo insert itself reports affected rows. The
            // outcomes of the earlier Save* calls do not change it.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary> 执行修改语句</summary>
        public override bool EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            bool createPromo = CreatPromoStock(DBName);
            bool createPromoBtype = CreatePromoBtype(DBName);
            bool creatpromoType = CreatePromoPtype(DBName);
            bool createPromoEtype = CreatePromoEtype(DBName);
            bool createpromoList = CreatePromoPtype_List(DBName);
            // The bill's promoRule_list rows are removed before saving again. The affected count
            // of that delete is ignored.
            string sqlpr = string.Format("delete from iesys01.dbo.promoRule_list where billnumber='{0}'", EscapeSqlLiteral(billnumberId));
            SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlpr);
            bool PromoStockSave = SavePromoStock(billnumberId, DBName);
            bool PromoBtypeSave = SavePromoBtype(billnumberId, DBName);
            bool PromoEmploeeSave = SavePromoEmploee(billnumberId, DBName);
            string[] Plu = check.Split(',');
            
            // Updates the existing promo row in place with the same derived values as
            // AddSavePeriod: ptcount from the split of check and premarket from SavePromoPtype.
            // Setter, set date and state are left as they were.
            string sql = string.Format(@"Update iesys01.dbo.promo set [pcname]='{0}',[ptno]='{1}',[ptcount]={2},[pstartdate]='{3}',[penddate]='{4}',[pstartstr]='{5}',[pendstr]='{6}',[premark]='{7}',[premarket]='{8}' where [billnumber]='{9}'",
                                         EscapeSqlLiteral(txtbfullname), EscapeSqlLiteral(check), Plu.Length, EscapeSqlLiteral(pmStartDate), EscapeSqlLiteral(pmEndDate), EscapeSqlLiteral(strdatename), EscapeSqlLiteral(enddatename), EscapeSqlLiteral(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlLiteral(billnumberId), EscapeSqlLiteral(DBName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        
        /// <summary>本单优惠的数量</summary>
        public int SavePromoPtype(string billNumberId, string DBName)
        {
               
            // Recomputes acondi on every promoPtype row of the bill with dbo.promoAddPrice2,
            // passing the bill number. The DateTime argument has no placeholder in this format
            // string.
            string promoPriSql = string.Format("update iesys01.dbo.promoPtype set acondi=(select dbo.promoAddPrice2 (6379,'{0}'))  where billnumber='{0}';", EscapeSqlLiteral(billNumberId), DateTime.Now);
            int ae = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(promoPriSql);
            // COUNT(id) counts only rows with a non-null id, so rows whose Id is still null are
            // not included in the returned number.
            string countsql = string.Format("select COUNT(id) from iesys01.dbo.promoPtype where billnumber='{0}'",EscapeSqlLiteral(billNumberId));
           return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql);
        }
        
        /// <summary> 本单优惠是否可行 </summary>
        public bool SavePromoStock(string billNumberId, string DBName)
        {
            // For the bill's live rows (pdelete = 0, no Ppriber and no Pinber) dated today or
            // earlier, Pprice becomes end_bareCost * 100 / price1, and Pincome takes curcost_in.
            // For example, a cost of 8 and a price of 10 gives 80. The second statement then moves
            // future map_date values to now, so those rows are priced on the next call.
            string sql = string.Format("update iesys01.dbo.promoStock set Pprice = ((select end_bareCost from erp2008.dbo.EXTEND where EXTEND.Gid = promoStock.Gid))*100/ (select Main.price1  from erp2008.dbo.EXTEND inner join erp2008.dbo.Main on Main.Gid=EXTEND.Gid where EXTEND.Gid=promoStock.Gid ) ,Pincome = (select curcost_in from erp2008.dbo.EXTEND where EXTEND.Gid = promoStock.Gid) where billnumber = '{0}'  and (Ppriber= 0 and (Pinber = 0 or Pinber is null)) and pdelete=0 and (map_date<=GETDATE());update iesys01.dbo.promoStock set map_date = GETDATE() where map_date > getdate() and billnumber='{0}' ; ", EscapeSqlLiteral(billNumberId), DateTime.Now);
            int props = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }

        /// <summary> 申明创建促销价存储 </summary>
        public bool SavePromoBtype(string billNumberID, string DBName)
        {
            // Copies PRICE and Remark from the live ProRatiosql row whose Typeid equals the bill's
            // atypeid and stamps uptime. Bills that appear in feedBackInfo are left untouched. The
            // result is always true.
            string sql = string.Format("update iesys01.dbo.promoBtype set promomoney = ifxgstoregw.dbo.ProRatiosql.PRICE,proNremark = ifxgstoregw.dbo.ProRatiosql.Remark,uptime='{1}' from ifxgstoregw.dbo.ProRatiosql where iesys01.dbo.promoBtype.billnumber = '{0}' and iesys01.dbo.promoBtype.atypeid = ifxgstoregw.dbo.ProRatiosql.Typeid and ifxgstoregw.dbo.ProRatiosql.Pdelete = 0 and iesys01.dbo.promoBtype.billnumber not in (select billnumber from iesys01.dbo.feedBackInfo); ", EscapeSqlLiteral(billNumberID), DateTime.Now);
            int props = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }

        /// <summary> 能享受促销价的(员工号or职级号or品牌号) </summary>
        public bool SavePromoEmploee(string billNumberID, string DBName)
        {
            // For the bill's rows with a non-zero atypeid, pdelete takes the Pdelete of the
            // ProRatiosql row with the same Typeid, or null when none matches. Bills that appear
            // in feedBackInfo are skipped.
            string sql = string.Format("update iesys01.dbo.promoEtype set uptime='{1}',pdelete=(select ifxgstoregw.dbo.ProRatiosql.Pdelete from ifxgstoregw.dbo.ProRatiosql where iesys01.dbo.promoEtype.billnumber = '{0}' and iesys01.dbo.promoEtype.atypeid = ifxgstoregw.dbo.ProRatiosql.Typeid )  where iesys01.dbo.promoEtype.billnumber='{0}' and iesys01.dbo.promoEtype.atypeid!=0 and iesys01.dbo.promoEtype.billnumber not in (select billnumber from iesys01.dbo.feedBackInfo); ", EscapeSqlLiteral(billNumberID), DateTime.Now);
            int props = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }

        /// <summary> 促销规则管 </summary>
        public bool SavePromoRule_list(string billNumberID, string DBName)
        {
            // Touches upTime on the bill's rule rows. A conditional insert runs only when this
            // update affects no rows.
            string sql = string.Format("update iesys01.dbo.promoRule_list set upTime='{0}' where billnumber='{1}' ", DateTime.Now, EscapeSqlLiteral(billNumberID));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) <= 0)
            {
                // The insert copies rule rows of the same bill with a new uptime, guarded by NOT
                // EXISTS for that bill. The method returns true whatever either statement affects.
                string strsql = string.Format(@"if not exists(select 1 from iesys01.dbo.promoRule_list where billnumber='{0}') 

                                                            insert into iesys01.dbo.promoRule_list
                                                                       ([billnumber]
                                                                      ,[typeid]
                                                                      ,[isblend]
                                                                      ,[promoL]
                                                                      ,[promon]
                                                                      ,[promoand]
                                                                      ,[promoandn]
                                                                      ,[promoor]
                                                                      ,[promoor2]
                                                                      ,[discountrate]
                                                                      ,[pmorderno]
                                                                      ,[NOcanpro]
                                                                      ,[ptime],uptime)
                                                         (SELECT [billnumber]
                                                                      ,[typeid]
                                                                      ,[isblend]
                                                                      ,[promoL]
                                                                      ,[promon]
                                                                      ,[promoand]
                                                                      ,[promoandn]
                                                                      ,[promoor]
                                                                      ,[promoor2]
                                                                      ,[discountrate]
                                                                      ,[pmorderno]
                                                                      ,[NOcanpro]
                                                                      ,[ptime],'{1}' from iesys01.dbo.promoRule_list where billnumber='{0}')", EscapeSqlLiteral(billNumberID), DateTime.Now);
                int resun = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
            return true;
        }

        /// <summary> 保存之前清楚之前保存的 </summary>
        public override bool ClearPromo(string DBName)
        {
            // Runs five separate deletes, on promoBtype, promoPtype, promoStock, promoEType and
            // promoPtype_List, each filtered by billnumber with the same literal.
            string clearPromo = string.Format("delete from iesys01.dbo.promoBtype where billnumber='{0}';", "");
            int res = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearPromo);
            clearPromo = string.Format("delete from iesys01.dbo.promoPtype where billnumber='{0}';", "");
            int res2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearPromo);
            clearPromo = string.Format("delete from iesys01.dbo.promoStock where billnumber='{0}';", "");
            int res4 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearPromo);
            clearPromo = string.Format("delete from iesys01.dbo.promoEType where billnumber='{0}';", "");
            int res5 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearPromo);
            clearPromo = string.Format("delete from iesys01.dbo.promoPtype_List where billnumber='{0}';", "");
            int res7 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearPromo);
            // The affected counts of the deletes are ignored, and the method always reports
            // success.
            return true;
        }

        /// <summary>判断登录数据是否获取</summary>
        public override DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName)
        {
            string sqlFilter = "";
            string sqlfilter = "";

            // Each non-empty filter adds a prefix LIKE condition on the trimmed value. A name of
            // "Li" matches "Li%".
            if (!string.IsNullOrEmpty(name))
            {
                sqlFilter = string.Concat(sqlFilter, " and l.evi_Name like '", EscapeSqlLiteral(name.Trim()), "%'");
            }
            if (!string.IsNullOrEmpty(type))
            {
                sqlFilter = string.Concat(sqlFilter, " and c.etyp_name like '", EscapeSqlLiteral(type.Trim()), "%'");
            }

            if (!string.IsNullOrEmpty(tel))
            {
                sqlFilter = string.Concat(sqlFilter, " and l.evi_tel like '", EscapeSqlLiteral(tel.Trim()), "%'");
            }
            if (!string.IsNullOrEmpty(imie))
            {
                sqlFilter = string.Concat(sqlFilter, " and l.IMIE like '", EscapeSqlLiteral(imie.Trim()), "%'");
            }
            // The fixed conditions on pe (state 'S' and pdelete '0') are placed after the GUID
            // check, ahead of the optional filters.
            sqlfilter = " and pe.state='S' and pe.pdelete = '0' ";
            // Returns at most one employee with a non-empty GUID, joined to its employer type and,
            // by eid, to promoEType rows. The pieces are appended in the order query, fixed
            // conditions, space, optional filters.
            string sql = string.Concat(@"select top 1 l.guid,l.eruid,l.evi_level,l.eviid,l.evi_eruid,l.userpwd,l.evi_name,l.IMIE,l.ComID,l.DBName,c.eTyp_name  as editem,b.ename,b.evi_level On_job_time,
                                        b.typename,b.eid,b.edept,b.zaiz,b.etel From erp2008.dbo.employeeinfo as l left join erp2008.dbo.employerTable as c on l.eTyp_sh = c.eTyp_sh left join iesys01.dbo.promoEType as pe on pe.pdelete !=1 and pe.state='S' and pe.eid=l.eid left join iesys01.dbo.[promoEType] as b on l.eid = b.eid where l.GUID <> ''", sqlfilter, " ", sqlFilter, " ");
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
           
        }

        /// <summary> 跟新证书</summary>
        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            string sql = string.Format("update erp2008.dbo.employeeinfo set evi_UpId='{0}'  where guid='{1}'", EscapeSqlLiteral(upid), EscapeSqlLiteral(Guid));
            // The result is true for any non-negative affected count, so a GUID that matches no
            // employee still reports success.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) >= 0;
        }

        /// <summary> 将haed表的PDA连接为‘’</summary>
        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            // Overwrites IMIE on employees that hold this IMIE, limited by the appended
            // VirtualName condition.
            string strsql = string.Format("update erp2008.dbo.employeeinfo set IMIE = '' where IMIE = '{0}'", EscapeSqlLiteral(imie));
            strsql = string.Concat(strsql, " and VirtualName='", EscapeSqlLiteral(VirualName), "'");
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strsql) >= 0;
        }

        #region 赠品方式导入

        /// <summary> 赠品方式导入 </summary>
        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
        {
            // Selects rows for the given start and end dates that have recipients, where
            // IsTransport equals today's date formatted yyyy-MM-dd.
            string sql = string.Format("SELECT orderNumber,recipients,Merchant,GoodsType,goodfullname,state,Cost,singleNum,remark FROM iesys01.dbo.AppBillNumber where startdate='{0}' and enddate='{1}' and recipients!=''  and IsTransport='{2}' ", EscapeSqlLiteral(staDate), EscapeSqlLiteral(endDate1), DateTime.Now.ToString("yyyy-MM-dd"));
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                string sqlH = string.Empty;
                string nameStrOne = string.Empty;
                string nameStrTwo = string.Empty;
                string nameStrThree = String.Empty;
                string singleNum = String.Empty;
                // With no source rows the method returns false and writes nothing. Otherwise it
                // returns true after processing every row.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        singleNum = dt.Rows[i]["orderNumber"].ToString();
                        nameStrTwo = dt.Rows[i]["state"].ToString();
                        nameStrOne = dt.Rows[i]["Merchant"].ToString();
                        // The goods type "无限商品" maps to "0000". Any other value loses its first
                        // two characters and has '、' replaced by ','. A value shorter than two
                        // characters makes Remove throw, and nothing here catches that.
                        if (dt.Rows[i]["GoodsType"].ToString() == "无限商品")
                        {
                            nameStrThree = "0000";
                            
                            nameStrThree = nameStrThree.Replace('、', ',');
                        }
                        else 
                        {
                            // For "XYa、b" this gives "a,b", so btypeid below becomes 2, the count
                            // of comma-separated parts.
                            nameStrThree = dt.Rows[i]["GoodsType"].ToString().Remove(0, 2).Replace('、', ',');
                        }
                        // Cost fills both piprice (unquoted) and cost, Merchant fills pstate, the
                        // goods list fills pointert, and its part count fills btypeid. The order
                        // number is the bill number.
                        sqlH = string.Format("insert into iesys01.dbo.AppBillh([billnumber],[piname],[piprice],[psetter],[premark],[psetdate],[Pdelete],[puploadflag],[pstate],[cost],[pointert],[btypeid],plTime) values('{0}','{1}',{2},'{3}','{12}','{4}',0,0,'{6}','{2}','{8}','{7}','{13}') ;", EscapeSqlLiteral(singleNum), EscapeSqlLiteral(dt.Rows[i]["goodfullname"].ToString()), EscapeSqlLiteral(dt.Rows[i]["Cost"].ToString()), EscapeSqlLiteral(LoginId), DateTime.Now.ToShortDateString().Replace("-", "/"), EscapeSqlLiteral(nameStrTwo), EscapeSqlLiteral(nameStrOne), nameStrThree.Split(',').Length, EscapeSqlLiteral(nameStrThree), EscapeSqlLiteral(dt.Rows[i]["singleNum"].ToString()), EscapeSqlLiteral(dt.Rows[i]["recipients"].ToString()), EscapeSqlLiteral(dt.Rows[i]["Merchant"].ToString()), EscapeSqlLiteral(dt.Rows[i]["remark"].ToString()), DateTime.Now);
                        int resultnum = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlH);
                        string eTypesqlall = dt.Rows[i]["recipients"].ToString();
                        string btypesqlall = dt.Rows[i]["Merchant"].ToString();
                        string resoursqlall = dt.Rows[i]["remark"].ToString();

                        // Business rows are looked up by BName equal to the order number,
                        // excluding rows with state 1.
                        string btypesql = string.Format("select  EOurIdu from mend.dbo.Business where BName = '{0}' and isnull(state,0)!=1", EscapeSqlLiteral(singleNum));
                        DataTable dtBtype = SQLDBManger.getDbHelper(DBName).Query(btypesql).Tables[0];
                        // Follow-up work happens only when the AppBillh insert reported affected
                        // rows.
                        if (resultnum > 0)
                        {
                            int tNum = dtBtype.Rows.Count;
                            // When no business matches, a broader BName select is sent through
                            // ExcueNoQuery, and no further rows are written for this order.
                            if (tNum == 0)
                            {
                                sqlH = string.Concat("select EOurIdu from mend.dbo.Business where BName LIKE '%杭州%' or BName in ('", EscapeSqlLiteral(singleNum), "')");
                                sqlH = string.Concat(sqlH, " or BName LIKE '%f中s%' or BName in ('", EscapeSqlLiteral(singleNum), "')");
                                int result5 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlH);
                            }
                            else
                            {
                                // With matches, a 'W' exception row recording the match count is
                                // logged first. The per-table inserts follow, using the order
                                // number as the bill number.
                                sqlH = "insert into iesys01.dbo.AppException([ExceptReason],[ExceptType],[Ersdate],[billnumber]) values('该业态找到" + tNum + "个匹配','W',getdate(),'" + EscapeSqlLiteral(singleNum) + "')";
                                int result3 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlH);
                                // Recipients are passed to InsertHHBtype, Merchant to InsertStock,
                                // and remark to InsertEtype. Their counts are not checked.
                                int result4 = InsertGift(singleNum, DBName);
                                int result2 = InsertPtype(dtBtype, DBName);
                                int resultstopNum = InsertHHBtype(singleNum, eTypesqlall, DBName);
                                int resulttopNumstock = InsertStock(singleNum, btypesqlall, DBName);
                                int resulttopNumetype = InsertEtype(singleNum, resoursqlall, DBName);
                            }
                        }
                    }

                    return true;
                }
                else return false;

        }


        /// <summary>b表申明创建</summary>
        public int InsertHHBtype(string billNumberID, string btypeid, string DBName)
        {
            // Looks up Tid values whose typename equals the given text and whose tpid is 10.
            string sqlid = string.Format("select Tid from erp2008.dbo.typeinfo where typename = '{0}' and tpid=10", EscapeSqlLiteral(btypeid));
            DataTable dtid = SQLDBManger.getDbHelper(DBName).Query(sqlid).Tables[0];
            string sqla = string.Empty;
            if (dtid.Rows.Count > 0)
            {
                // Each found Tid adds one promoBtype row for the bill, with isblend '0' and the
                // current time in plTime.
                for (int z = 0; z < dtid.Rows.Count; z++)
                {
                    sqla += string.Format("insert into iesys01.dbo.promoBtype([billnumber],[atypeid],[isblend],[plTime]) values('{0}','{1}','{2}','{3}');", EscapeSqlLiteral(billNumberID), dtid.Rows[z]["Tid"].ToString(), '0', DateTime.Now.ToString());
                }
            }
            // All inserts are sent as one batch, and the helper's affected count is returned
            // unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqla);
        }
        #endregion

    }
}
