/*
 * Saves promotion schemes by copying rows staged in temp_ tables into per-scheme detail tables
 * (PromoStock, PromoBtype, PromoEmploee, PromoPtype) and then writing a single PromoSheet row
 * keyed by the bill number. The add methods insert the sheet row. The edit methods first delete
 * the scheme's detail rows, copy the staged rows again and then update the sheet row. The detail
 * tables receive only staged rows whose state is 1, and the saves never delete staging rows;
 * ClearPromo is where the five staging tables are emptied. The file also holds helpers for
 * operator records, a paged query over order splits, and edits to the trade-in list staging table.
 */
using DBUtility;
using DBUtility.DBManager;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;


namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 保存促销方案
        /// </summary>

        #region 促销
        public override bool AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename,
            string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // Table creation runs first so the later INSERT ... SELECT statements find their
            // tables; of these helpers, only CreatePromoPtype_List is shown, and it creates its
            // table only when no user table of that name exists.
            bool ptypeSave = CreatPromoStock(DBName);//增加促销期初表
            bool stockSave = CreatePromoBtype(DBName);//增加促销门店
            bool pbillSave = CreatePromoPtype(DBName);//增加促销指定商品
            bool etypeSave = CreatePromoEtype(DBName);//增加促销业务员
            bool PtypeSave_List = CreatePromoPtype_List(DBName);//增加以旧换新商品
            // Each copy stamps billnumberId into the period column of every row it inserts, which
            // is how EditSavePeriod later finds and deletes these rows.
            bool Promo_Stock = SavePromoStock(billnumberId, DBName);//保存PromoStock  
            bool Promo_Btype = SavePromoBtype(billnumberId, DBName);//保存PromoBtype  
            bool Promo_Emploee = SavePromoEmploee(billnumberId, DBName);//保存PromoEmploee           
            // usebtype stores how many comma-separated entries check holds, e.g. "A,B,C" gives 3;
            // an empty check still splits into one element and gives 1.
            string[] btypeIds = check.Split(',');

            // {0} fills both KeyID and number, so the two columns hold the same bill number;
            // GivType is written as '0' here, while AddSavePromoGive writes '2' in the same slot,
            // and Date and Time come from the server's getdate().
            string sqlStrPromoEmploee = @"INSERT INTO [dbo].[PromoSheet]
           ([KeyID],[number],[Nid],[employee],[oprtor],[filldate],[begindate],[enddate],
           [usebtype],[rule],[Pdate1],[Pdate2],[Pdate3],[periodFlag],[expiredFlag],
           [beginusedate],[endusedate],[Remark],[Pkind],[cbtype],[off],[GivType],[CarID],[Flag],[Date],[Time])
     VALUES('{0}','{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','','','{11}',
         '0','0','{12}','0','','0','0','','1',getdate(),getdate())";
            // SavePromoPtype runs while the format arguments are evaluated, so products are copied
            // after the three copies above and before the sheet insert; expiredFlag receives the
            // product count it returns. filldate is the short date with slashes removed, so its
            // digit order follows the current culture.
            string sqlstr = string.Format(
                sqlStrPromoEmploee,
                 EscapeSqlValue(billnumberId),//KeyID/number
                 EscapeSqlValue(billNid),//Nid
                 EscapeSqlValue(txtbfullname),//employee
                 EscapeSqlValue(loginid),//oprtor
                 DateTime.Now.ToShortDateString().Replace("/", ""),//filldate
                 EscapeSqlValue(pmStartDate),//begindate
                 EscapeSqlValue(pmEndDate),//enddate
                 btypeIds.Length,//usebtype                                      
                 EscapeSqlValue(check),//rule
                 EscapeSqlValue(strdatename),//Pdate1                            
                 EscapeSqlValue(enddatename),//Pdate2                  
                SavePromoPtype(billnumberId, DBName).ToString(),//expiredFlag
                EscapeSqlValue(rsRemark),//Remark
                 DateTime.Now
                );
            // The result reflects only the sheet insert: true when it reports at least one
            // affected row, whatever the earlier copies did.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0;
        }

        /// <summary>
        /// 修改促销方案
        /// </summary>
        public override bool EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename,
            string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            // The same table creation as in AddSavePeriod runs here, so an edit also works on a
            // database where the tables do not exist yet.
            bool ptypeSave = CreatPromoStock(DBName);  //增加促销期初表            
            bool stockSave = CreatePromoBtype(DBName); //增加促销门店
            bool pbillSave = CreatePromoPtype(DBName); //增加促销指定商品
            bool etypeSave = CreatePromoEtype(DBName);//增加促销业务员          
            bool PtypeSave_List = CreatePromoPtype_List(DBName);//增加以旧换新商品

            // The detail rows of this period are deleted before the staging rows are copied again.
            // The later update targets the sheet row through KeyID.
            string sqlstr = string.Format(@"delete from [PromoStock] where [period] ='{0}' delete from [PromoBtype] where [period] ='{0}' delete from [PromoEmploee] where [period] ='{0}' delete from [PromoPtype] where [period] ='{0}'", EscapeSqlValue(billnumberId));
            int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);

            

            // Because the period's rows were just deleted, these copies replace the details with
            // the current staged rows instead of adding to them.
            bool Promo_Stock = SavePromoStock(billnumberId, DBName);//保存PromoStock  
            bool Promo_Btype = SavePromoBtype(billnumberId, DBName);//保存PromoBtype  
            bool Promo_Emploee = SavePromoEmploee(billnumberId, DBName);//保存PromoEmploee           
            string[] btypeIds = check.Split(',');          
            
            // Only these nine columns change; KeyID, number, Nid, oprtor, filldate, GivType and
            // Flag keep the values written by the insert.
            string sqlStrPromoEmploeeEidt = @"update [dbo].[PromoSheet] set 
           [employee]='{0}',[rule]='{1}',[usebtype]='{2}',[begindate]='{3}',[enddate]='{4}'
           ,[Pdate1]='{5}',[Pdate2]='{6}',[Remark]='{7}',[expiredFlag]='{8}'  where KeyID='{9}'";

            // SavePromoPtype refills PromoPtype during argument evaluation, after the delete, so
            // the count covers only fresh rows: four staged products with state 1 give expiredFlag
            // '4'.
            string sqlstt = string.Format(sqlStrPromoEmploeeEidt,
                 EscapeSqlValue(txtbfullname),//employee
                 EscapeSqlValue(check),//rule
                 btypeIds.Length,//usebtype                                      
                 EscapeSqlValue(pmStartDate),//begindate
                 EscapeSqlValue(pmEndDate),//enddate
                 EscapeSqlValue(strdatename),//Pdate1                  
                EscapeSqlValue(enddatename), //Pdate2               
                EscapeSqlValue(rsRemark),//Remark
                SavePromoPtype(billnumberId, DBName).ToString(),//expiredFlag
                 EscapeSqlValue(billnumberId),//KeyID
                 DBName
                );
            // Returns false when no PromoSheet row has this KeyID, because the update then affects
            // no rows.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstt) > 0;
        }

        //保存商品进入PromoPtype
        public int SavePromoPtype(string billNumberId, string DBName)
        {
            // Copies staged products with state 1, mapping the staging column pcode to code and
            // stamping the bill number as period.
            string sqlPromoPtype = string.Format(@"insert into [PromoPtype](period,code,pullcount,rate,price,bmanager,times,Flag,Date,Time) 
                                                    select '{0}',pcode,pullcount,rate,price,bmanager,times,Flag,Date,Time from [temp_PromoPtype] where state = 1", EscapeSqlValue(billNumberId),DateTime.Now);
            int updateResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlPromoPtype);
            // The count covers every PromoPtype row with this period, not only the ones just
            // inserted; with three staged rows, two calls without a delete in between return 3 and
            // then 6.
            string sqlcode = string.Format("select count(*) from [PromoPtype] where period ='{0}'", EscapeSqlValue(billNumberId));
            //保存商品个数
            return (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcode);
        }
        //保存库存进入PromoStock
        public bool SavePromoStock(string billNumberId, string DBName)
        {
            // Columns are copied one to one, so each detail row keeps the staging row's own Flag,
            // Date and Time.
            string sqlPromoStock = string.Format(@"insert into [PromoStock](period,stocker,code,unit,price,bprice,sprice,stockqty,stockwqty,
                                                stockfqty,days,Flag,Date,Time) 
                                                select '{0}',stocker,code,unit,price,bprice,sprice,stockqty,stockwqty,stockfqty,days,Flag,Date,Time 
                                            from [temp_PromoStock] where state = 1", EscapeSqlValue(billNumberId),DateTime.Now);
            int updateresult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlPromoStock);
            // Returns true whatever number of rows was copied, zero included.
            return true;
        }
        //保存门店进入PromoBtype
        public bool SavePromoBtype(string billNumberID, string DBName)
        {
            // Copies staged stores with state 1 and stamps the bill number as period; the result
            // is always true.
            string sqlPromoBtype = string.Format(@"insert into [PromoBtype](period,btype,clientgroup,Flag,Date,Time)
                                            select '{0}',btype,clientgroup,Flag,Date,Time
                                            from [temp_PromoBtype] where state = 1", EscapeSqlValue(billNumberID), DateTime.Now);
            int updateresult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlPromoBtype);
            return true;
        }
        //保存业务员进入PromoEmploee
        public bool SavePromoEmploee(string billNumberID, string DBName)
        {
            // Copies staged salespeople with state 1 and stamps the bill number as period; the
            // result is always true.
            string sqlPromoEmmploee = string.Format(@"insert into [PromoEmploee](period,employee,Flag,Date,Time)
                                            select '{0}',employee,Flag,Date,Time
                                            from [temp_PromoEmploee] where state = 1", EscapeSqlValue(billNumberID), DateTime.Now);
            int updateresult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlPromoEmmploee);
            return true;
        }

        //保存以旧换新商品
        public bool SavePromoRule_list(string billNumberID, string DBName)
        {
            // Tags with the bill number ({1}) only those trade-in list rows whose Time equals the
            // newest Time in the whole table; rows with older Time are left untagged.
            string sqlselectNid = string.Format("update temp_PromoPtype_List set billID ='{1}' where  (select MAX(time) from temp_PromoPtype_List ) = [Time] ", DateTime.Now, EscapeSqlValue(billNumberID));
            // The wider update runs only when the first one touched no rows, and it targets every
            // row whose Time is at or before the newest Time.
            if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlselectNid) <= 0)
            {
                string sqlselectNid2 = string.Format("update temp_PromoPtype_List set billID ='{0}' where  (select MAX(time) from temp_PromoPtype_List ) >= [Time] ", EscapeSqlValue(billNumberID), DateTime.Now);
                int Flannel = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlselectNid2);
            }
            // Returns true whatever either update affected.
            return true;
        }

        /// <summary>
        /// 清空临时表
        /// </summary>
        public override bool ClearPromo(string DBName)
        {
            // Each delete has no WHERE clause, so all staged rows in this database are removed,
            // whatever bill they were staged for.
            string sql = string.Format(@"delete  from temp_PromoStock");
            int deleteresult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            sql = string.Format(@"delete  from temp_PromoBtype");
            int deleteresult2 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            sql = string.Format(@"delete  from temp_PromoEmploee");
            int deleteresult3 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            //清空所选商品
            sql = string.Format(@"delete  from temp_PromoPtype");
            int deleteresult1 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            // The trade-in list is emptied as well, which also drops the billID tags set by
            // SavePromoRule_list.
            sql = string.Format(@"delete  from temp_PromoPtype_List");
            int deleteresult4 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            // Returns true whatever the deletes affected.
            return true;
        }

        /// <summary>
        /// 根据用户名查找用户表中的对应的信息
        /// </summary>
        public override DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName)
        {
            // Each filter is added as " and ..." after the base "1=1", so any subset of the four
            // filters joins into valid SQL.
            string strwhere = "";
            string struser = "";
            if (!string.IsNullOrEmpty(name))
            {
                // Filters match trimmed substrings, e.g. a name of " li " finds every username
                // containing "li".
                strwhere += " and username like '%" + EscapeSqlValue(name.Trim()) + "%' ";
            }
            if (!string.IsNullOrEmpty(type))
            {
                strwhere += " and [rtype] like '%" + EscapeSqlValue(type.Trim()) + "%' ";
            }
            if (!string.IsNullOrEmpty(tel))
            {
                strwhere += " and [tel] like '%" + EscapeSqlValue(tel.Trim()) + "%' ";
            }
            if (!string.IsNullOrEmpty(imie))
            {
                strwhere += " and IMEI like '%" + EscapeSqlValue(imie.Trim()) + "%' ";
            }
            // This restriction is always applied, so only operators whose userid starts with MY
            // are ever returned, even when no filter is given.
            struser = " and userid like 'MY%' ";
            string sql = "select * from operator where 1=1 " + struser + " " + strwhere + " ";
            // Only the first result set of the query is returned.
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 修改用户信息
        /// </summary>
        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            // The Guid argument is matched against the IMEI column, and every operator row with
            // that IMEI gets the new upid.
            string sql = "update operator set upid = '" + EscapeSqlValue(upid) + "' where IMEI ='" + EscapeSqlValue(Guid) + "'";
            // An update that matches no rows still returns true; only a negative result from
            // ExcueNoQuery gives false.
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// 根据Guid删除指定数据
        /// </summary>
        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            // Both deletes are sent as one batch and use the same value, matched against
            // UpdSyncTime.Guid and operator.IMEI.
            string sql = "delete from UpdSyncTime where Guid ='" + EscapeSqlValue(imie) + "'";
            sql = sql + " Delete  from operator where IMEI ='" + EscapeSqlValue(imie) + "'";
            // As in UpdateUserUpID, only a negative result counts as failure, so deleting nothing
            // returns true.
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion


        /// <summary>
        /// 导入促销方案
        /// </summary>
        /// <param name="LoginId">登录Imi</param>
        /// <param name="staDate">开始日期</param>
        /// <param name="endDate1">结束日期</param>
        /// <param name="DBName">数据库名称</param>
        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
        {
            // No database work is done; every call returns false.
            return false;
        }

        /// <summary>
        /// 创建以旧换新商品临时表
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public bool CreatePromoPtype_List(string DBName)
        {
            string tableCount = "0";
            // xtype 'U' limits the check to user tables, so only a user table named
            // temp_PromoPtype_List counts.
            string sqlExists = "select count(*) from sysobjects where name = 'temp_PromoPtype_List' and xtype = 'U'";
            tableCount = DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlExists).ToString();
            // The count is compared as text, so the table counts as existing only when exactly one
            // matching object is found.
            if (tableCount == "1")
            {
                return true;
            }
            else
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("create table temp_PromoPtype_List(");
                // The IDENTITY ID column gives the ascending order that SavePromoGive uses for
                // sorting and paging.
                strSql.Append("[ID] [int] IDENTITY(1,1) NOT NULL,[period] [varchar](50) NULL,");
                strSql.Append("[code] [varchar](50) NULL,[name] [varchar](100) NULL,");
                strSql.Append("[unit] [varchar](20) NULL,[rate] [decimal](18, 4) NULL,");
                strSql.Append("[price] [decimal](18, 4) NULL,[ptypeID] [varchar](50) NULL,");
                strSql.Append("[pname] [varchar](100) NULL,[pqty] [decimal](18, 4) NULL,");
                strSql.Append("[punit] [varchar](20) NULL,[trate] [decimal](18, 4) NULL,");
                strSql.Append("[carid] [varchar](50) NULL,[billID] [varchar](50) NULL,");
                strSql.Append("[Nid] [varchar](50) NULL,[state] [int] NULL,");
                strSql.Append("[Flag] [int] NULL,");
                strSql.Append("[Date] [datetime] NULL,[Time] [datetime] NULL");
                strSql.Append(")");
                // True is returned once the create statement has run, whatever createResult holds.
                int createResult = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
                return true;
            }
        }

        /// <summary>
        /// 修改促销商品数量
        /// </summary>
        /// <param name="pqty">数量</param>
        /// <param name="billNumberID">单据编号</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            // The OR also updates rows already tagged with this bill number even when their state
            // is not 1; the result is true when any row changed.
            string sql = string.Format("update temp_PromoPtype set pullcount = '{0}' where state = 1 or billID='{1}'", EscapeSqlValue(pqty), EscapeSqlValue(billNumberID));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 保存以旧换新商品
        /// </summary>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid,  int pagesize, int page, string DBName)
        {
            // The trade-in list table is created first so that the staging call and the query
            // below can rely on it.
            bool table = CreatePromoPtype_List(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // When btypeid is given, the three-argument overload stages it first; if that
                // fails, an empty table comes back and count keeps the caller's value.
                if (!SavePromoGive(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // `page` is a row offset too: the first `page` IDs with state = 1 are excluded, in ID
            // order. Only rows with state = 1 are returned.
            string sql = string.Format(@"select top {0}            [ID] as id 
                                      ,[period] as period
                                       ,[name] as name
                                      ,[code] as code
                                      ,[unit] as unit
                                      ,[rate] as rate
                                      ,[price] as price
                                      ,[ptypeID] as ptypeID
                                      ,[pname] as pname
                                      ,[pqty] as pqty
                                      ,[punit] as punit
                                      ,[trate] as trate
                                      ,[carid] as carid,*
                                  from temp_PromoPtype_List where state = 1 and ID not IN(SELECT TOP {1} ID from temp_PromoPtype_List where state = 1 order by ID) order by temp_PromoPtype_List.ID", pagesize, page);
            // count is the total of state 1 rows before paging, so callers can work out the number
            // of pages.
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*) from temp_PromoPtype_List where state = 1 ");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 删除已经保存了单据的商品
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="billnumberid"></param>
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            // A row is deleted only when both code and billID match, so rows not yet tagged by
            // SavePromoRule_list are never removed here.
            string sql = string.Format("delete  from temp_PromoPtype_List where code = '{0}' and billID = '{1}'", EscapeSqlValue(typeid), EscapeSqlValue(billnumberid));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 根据查询条件查询商品订货信息
        /// </summary>
        /// <param name="ptypeId">商品编码</param>
        /// <param name="strDateLD">开始日期</param>
        /// <param name="endDateLD">结束日期</param>
        /// <param name="strDateCX">开始时间</param>
        /// <param name="endDateCX">结束时间</param>
        /// <param name="page">从那一行开始读</param>
        /// <param name="counts">储存记录的总数</param>
        /// <returns></returns>
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page,
            ref int counts, string DBName)
        {
            string wheresr = string.Empty;
            // Every filter is optional; with all five empty, the query covers every row whose flag
            // is 0 to 3.
            if (!string.IsNullOrEmpty(ptypeId))
            {
                wheresr += string.Format(" and  pcode = '{0}'", EscapeSqlValue(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                wheresr += string.Format(" and date>= '{0}'", EscapeSqlValue(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                wheresr += string.Format(" and date<=  '{0}'", EscapeSqlValue(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                wheresr += string.Format(" and [time]>=  '{0}'", EscapeSqlValue(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                wheresr += string.Format(" and [time] <=  '{0}'", EscapeSqlValue(endDateCX));
            }
            // Two ROW_NUMBER sequences are joined with UNION ALL. Flags 0 and 2 form one half,
            // flags 1 and 3 the other; the second half's numbers continue after the first half's
            // count, so every row number is unique. The NOT IN filter drops the first `page`
            // numbers. So `page` is a row offset, not a page index. For example, with page = 20
            // and pageSize = 10, rows 1–20 are skipped and up to 10 later rows come back.
            string sql3 = string.Format(@"select top {1} * from 
                                                          (Select ROW_NUMBER() OVER (ORDER BY pcode,operdate) as row,* from orderclientsplit where (flag = 0 or flag=2) {0}
                                                          union all 
                                                          select ROW_NUMBER() OVER (ORDER BY pcode,operdate) + (select count(*) from orderclientsplit where (flag = 0 or flag=2) {0}) AS row, * from orderclientsplit where (flag = 1 or flag=3) {0})a  WHERE row NOT IN(SELECT top {2} row from 
                                                     (Select ROW_NUMBER() OVER (ORDER BY pcode,operdate) as row,* from orderclientsplit where (flag = 0 or flag=2) {0}
                                                          union all 
                                                          select ROW_NUMBER() OVER (ORDER BY pcode,operdate) + (select count(*) from orderclientsplit where (flag = 0 or flag=2) {0}) AS row, * from orderclientsplit where (flag = 1 or flag=3) {0}) s order by row) order by row", wheresr, pageSize, page);
            // The total uses the same filters; the numbering does not affect a count, so it equals
            // the filtered rows with flags 0 to 3.
            string sql2 = string.Format(@"select count(*) from (Select ROW_NUMBER() OVER (ORDER BY pcode,operdate) as row,* from orderclientsplit where (flag = 0 or flag=2) {0}
                                                          union all 
                                                          select ROW_NUMBER() OVER (ORDER BY pcode,operdate) AS row, * from orderclientsplit where (flag = 1 or flag=3) {0}) s", wheresr);
            // With 5 matching rows flagged 0 or 2 and 7 flagged 1 or 3, counts is 12, and the
            // second half is numbered 6 to 12 in the paged query.
            counts = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql2);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql3).Tables[0];
        }
        /// <summary>
        /// 保存数量
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public override bool SetQty(string qty, string DBName)
        {
            // Every staged list row with state 1 gets the same pqty, whatever its ptypeid.
            string sql = string.Format("update temp_PromoPtype_List set pqty = '{0}' where (state = 1)", EscapeSqlValue(qty));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 重新保存统计商品信息
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="fieldValue">数量的值</param>
        /// <param name="fieldName">数量的命名</param>
        /// <param name="fieldValue2">旧品规格</param>
        /// <param name="fieldName2">旧品规格命名</param>
        /// <returns></returns>
        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            // The column name goes through QuoteSqlIdentifier and the value through
            // EscapeSqlValue; every row with this ptypeid is updated.
            string sql = string.Format(@" update temp_PromoPtype_List  set {1} = '{2}' where ptypeid = '{0}' ", EscapeSqlValue(typeid), QuoteSqlIdentifier(fieldName), EscapeSqlValue(fieldValue));
            // The second update is added to the same batch only when fieldValue2 is non-empty;
            // fieldName2 is not checked on its own.
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                sql = sql + string.Format(@" update temp_PromoPtype_List  set {1} = '{2}' where ptypeid = '{0}' ", EscapeSqlValue(typeid), QuoteSqlIdentifier(fieldName2), EscapeSqlValue(fieldValue2));
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        //保存以旧换新促销方案
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename,
                string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            //以旧换新的提供清单商品表保存

            bool PromoRuleSave = SavePromoRule_list(billnumberId, DBName);
            // SavePromoRule_list has just tagged the newest list rows with the bill number; no
            // tables are created here, so the staging and detail tables must already exist.
            bool Promo_Stock = SavePromoStock(billnumberId, DBName);//保存PromoStock  
            bool Promo_Btype = SavePromoBtype(billnumberId, DBName);//保存PromoBtype  
            bool Promo_Emploee = SavePromoEmploee(billnumberId, DBName);//保存PromoEmploee           

            // As in AddSavePeriod, usebtype is the number of comma-separated entries in check,
            // with a minimum of 1.
            string[] btypeIds = check.Split(',');
            string sqlStrPromoEmploee = "";
            // The layout matches AddSavePeriod's insert except that GivType is '2' instead of '0'.
            sqlStrPromoEmploee = "INSERT INTO [PromoSheet]"
            + "  ([KeyID],[number],[Nid],[employee],[oprtor],[filldate],[begindate],[enddate]"
            + "  ,[usebtype],[rule],[Pdate1],[Pdate2],[Pdate3],[periodFlag],[expiredFlag],[beginusedate],[endusedate],[Remark],[Pkind],[cbtype],[off],[GivType],[CarID]"
            + "  ,[Flag],[Date],[Time])"
            + "  VALUES('{0}','{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','','','{11}'"
            + "  ,'0','0','{12}','0','','0','2','','1',getdate(),getdate())";
            // SavePromoPtype copies the staged products during argument evaluation, before the
            // sheet insert, and its count fills expiredFlag.
            string sqlstr = string.Format(
               sqlStrPromoEmploee,
                EscapeSqlValue(billnumberId),//KeyID/number
                EscapeSqlValue(billNid),//Nid
                EscapeSqlValue(txtbfullname),//employee
                EscapeSqlValue(loginid),//oprtor
                DateTime.Now.ToShortDateString().Replace("/", ""),//filldate
                EscapeSqlValue(pmStartDate),//begindate
                EscapeSqlValue(pmEndDate),//enddate
                btypeIds.Length,//usebtype                                      
                EscapeSqlValue(check),//rule
                EscapeSqlValue(strdatename),//Pdate1                            
                EscapeSqlValue(enddatename),//Pdate2                  
               SavePromoPtype(billnumberId, DBName).ToString(),//expiredFlag
               EscapeSqlValue(rsRemark),//Remark
                DateTime.Now,
                DBName
               );
            // True only when the sheet insert reports an affected row; the copies above do not
            // change the result.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0;
        }
        /// <summary>
        /// Edits a trade-in scheme: the details are cleared, the list rows are tagged again, the
        /// staged rows are copied again and the sheet row is updated, so a sheet row with this
        /// KeyID must already exist.
        /// </summary>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename,
                string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // Rows that earlier saves put into the detail tables are deleted before the copies run
            // again. The sheet row is kept for the update below.
            string sql = string.Format(@"delete from [PromoStock] where [period] ='{0}' delete from [PromoBtype] where [period] ='{0}' delete from [PromoEmploee] where [period] ='{0}' delete from [PromoPtype] where [period] ='{0}'", EscapeSqlValue(billnumberId));
            int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);


            //以旧换新的提供清单商品表保存

            bool PromoRuleSave = SavePromoRule_list(billnumberId, DBName);
            // Coming right after the delete, these copies rebuild the period's details from the
            // current staged rows.
            bool Promo_Stock = SavePromoStock(billnumberId, DBName);//保存PromoStock  
            bool Promo_Btype = SavePromoBtype(billnumberId, DBName);//保存PromoBtype  
            bool Promo_Emploee = SavePromoEmploee(billnumberId, DBName);//保存PromoEmploee           

            string[] btypeIds = check.Split(',');
            // GivType is not in the update, so the '2' written by AddSavePromoGive stays.
            string sqlStrPromoEmploee = @"update [dbo].[PromoSheet] set 
           [employee]='{0}',[rule]='{1}',[usebtype]='{2}',[begindate]='{3}',[enddate]='{4}'
           ,[Pdate1]='{5}',[Pdate2]='{6}',[Remark]='{7}',[expiredFlag]='{8}'  where KeyID='{9}'";
            // expiredFlag receives the count of products just copied, since the delete removed the
            // period's older PromoPtype rows.
            string sqlstr = string.Format(
                sqlStrPromoEmploee,
                 EscapeSqlValue(txtbfullname),//employee
                 EscapeSqlValue(check),//rule
                 btypeIds.Length,//usebtype                                      
                 EscapeSqlValue(pmStartDate),//begindate
                 EscapeSqlValue(pmEndDate),//enddate
                 EscapeSqlValue(strdatename),//Pdate1                            
                 EscapeSqlValue(enddatename),//Pdate2                  
                EscapeSqlValue(rsRemark),//Remark
                SavePromoPtype(billnumberId, DBName).ToString(),//expiredFlag   
                 EscapeSqlValue(billnumberId)//KeyID
                );
            // False when no sheet row has this KeyID.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0;
        }

        /// <summary>
        /// Wraps a column name in brackets and doubles any closing bracket, e.g. " pqty " becomes
        /// "[pqty]" and "a]b" becomes "[a]]b]"; null gives "[]".
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            string trimmed = (name ?? string.Empty).Trim();
            return "[" + trimmed.Replace("]", "]]") + "]";
        }
    }
}
