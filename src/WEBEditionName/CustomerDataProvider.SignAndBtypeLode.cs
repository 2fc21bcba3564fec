/*
 * Builds T-SQL text by string concatenation and runs each statement through the helper returned by
 * SQLDBManger.getDbHelper(DBName). The statements cover a sign-in image ranking,
 * create/update/delete of SeniorCallPlanning group rows with their CustomersByLode links, paged
 * group and customer lists, and reordering customers inside a group. Numeric inputs go through
 * ToSqlNumber, which throws before any SQL is sent, and quoted text goes through EscapeSql. The
 * paged methods first fill the ref count with a count query and then fetch rows whose row number
 * is between page + 1 and page + pagesize, so page is a row offset (page 20, pagesize 10 gives
 * rows 21 to 30).
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 终端版接口数据层
    /// </summary>
    public partial class CustomerDataProvider : DBUtility.WEBEditionName.BaseWEBEditionName
    {
        /// <summary>
        /// 获取终端签到排名
        /// </summary>
        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Three optional filter fragments, empty unless set below: btypeiden goes into the
            // first branch's BTypeId subselect, btypeidens into the first branch's WHERE and
            // btypeidenb into the third branch's WHERE.
            string btypeiden = "";
            string btypeidens = "";
            string btypeidenb = "";

            // 如果加入客户分类的条件
            if (ifs == "0")
            {
                // An empty id becomes "0" so ToSqlNumber still parses it; for example ifs "0" with
                // btypeid "" gives " and id = 0" and later an empty typeid.
                if (string.IsNullOrEmpty(btypeid))
                { btypeid = "0"; }
                btypeiden = string.Format(" and id = {0}", ToSqlNumber(btypeid));
            }
            else
            {
                // 按支店
                if (!string.IsNullOrEmpty(btypeid))
                {
                    // In this mode an empty btypeid adds no filter at all; a non-numeric one makes
                    // ToSqlNumber throw, and the parsed text is reused in all three fragments.
                    string btypeidNumber = ToSqlNumber(btypeid);
                    btypeiden = string.Format(" and id={0}", btypeidNumber);
                    // This fragment refers to alias m and the next one to alias g, so each only
                    // fits the branch it is appended to.
                    btypeidens = string.Format(" and '' = (select fullname from dbo.S_Emptype where etypeid=(select etypeid from dbo.I_Employees where emid=m.emid) and (status is null or status!=6) and (fullname='' or fullname is null) and etypeid={0})", btypeidNumber);
                    btypeidenb = string.Format(" and '' = (select top 1 fullname from dbo.S_Emptype where etypeid=(select etypeid from dbo.I_Employees where emid=g.emid) and (status is null or status!=6) and (fullname='' or fullname is null) and etypeid={0})", btypeidNumber);
                }
            }

            string typeid = "";
            // typeid feeds fun_GetSignImageList and GetSignImageList; "0" becomes empty, while any
            // other value keeps the caller's raw text rather than the ToSqlNumber form, so " 5 "
            // is passed with its spaces.
            if (btypeid == "0")
            {
                typeid = "";
            }
            else
            {
                typeid = btypeid;
            }

            // Date bounds are added only to btypeidens and btypeidenb, so they narrow the first
            // and third branches and leave the second and fourth untouched.
            if (!string.IsNullOrEmpty(starttime))
            {
                btypeidens = btypeidens + string.Format(" and signindate >= '{0}' ", EscapeSql(starttime));
                btypeidenb = btypeidenb + string.Format(" and signindate >= '{0}' ", EscapeSql(starttime));
            }
            if (!string.IsNullOrEmpty(endtime))
            {
                btypeidens = btypeidens + string.Format(" and signindate <= '{0}' ", EscapeSql(endtime));
                btypeidenb = btypeidenb + string.Format(" and signindate <= '{0}' ", EscapeSql(endtime));
            }

            // 是否有照片            
            string havingchk = string.Empty;
            // chk1 equal to "1" requires a picture; any other value, null included, requires pic
            // to be null or empty. chk2 does the same for image, except that only the empty string
            // counts as no image.
            if (chk1 == "1")
            {
                havingchk = havingchk + " and pic is not null";
            }
            else
            {
                havingchk = havingchk + " and (pic is null or '' = pic)";
            }
            if (chk2 == "1")
            {
                havingchk = havingchk + " and '' <> image ";
            }
            else
            {
                havingchk = havingchk + " and ('' = image)";
            }

            // The outer SELECT reads columns by name from the unioned derived table, whose column
            // names come from the first UNION ALL branch.
            strSql.Append("  SELECT");
            strSql.Append(" BTypeId ");
            strSql.Append(" ,FullName");
            strSql.Append(" ,FullSAPID");
            strSql.Append(" ,Name");
            strSql.Append(" ,store ");
            strSql.Append(" ,total ");
            strSql.Append(" ,storecount ");
            strSql.Append(" ,totalcount ");            
            strSql.Append(" from ");
            strSql.Append(" ( select ");
            // First branch: tree rows from fun_GetBtypeTreeForEmpTable(4,'0') left-joined to sign
            // image counts, with NULL counts turned into 0 by isnull.
            strSql.AppendFormat(" (SELECT id from dbo.fun_GetBtypeTreeForEmpTable(4,'0')  where BTypeId = id {0})BTypeId ", btypeiden);
            strSql.Append(" , Name ");
            strSql.Append(" , FullName ");
            strSql.Append(" ,isnull(store,0) store");
            strSql.Append(" ,isnull(total,0) total");
            strSql.Append(" ,isnull(storecount,0) storecount");
            strSql.Append(" ,isnull(totalcount,0) totalcount");
            strSql.Append(" ,MainKey ");
            strSql.Append(" ,FullSAPID");
            strSql.Append(" from");
            strSql.Append(" (SELECT Name ");
            strSql.Append(" ,id ");
            strSql.Append(" ,FullName");
            strSql.Append(" ,BTypeId");
            strSql.Append(" FROM [dbo].[fun_GetBtypeTreeForEmpTable](4,'0')) m ");
            strSql.Append(" left join (select sum(case when isnull(isstore,'0')='0' then 1 else 0 end)totalcount ");
            strSql.Append(" , sum(case when isnull(isstore,'0')='1' then 1 else 0 end)storecount       ");
            // The group is matched to the first I_Btree row whose B_Allid contains the etypename
            // text, so a name that appears inside other paths can match a different row.
            strSql.Append(" , (select top 1 isnull(btypeid,'0') from I_Btree where B_Allid like '%'+r.etypename+'%') id        ");
            strSql.Append(" ,'0' store       ");
            strSql.Append(" ,'0' total    ");
            strSql.Append(" ,'0' MainKey");
            strSql.Append(" ,( select top 1 sapid from I_Btree where btypeid = id) FullSAPID");
            strSql.AppendFormat(" FROM (select etypename,case when pic='' or pic is null then '2' else '1' end isstore from [fun_GetSignImageList]('{0}')", EscapeSql(typeid));
            strSql.Append(" ) r group by etypename) mm on mm.id = m.BTypeId ");

            // Keeps only ids from the type-4 tree, with btypeidens adding the employee-type and
            // date conditions when set.
            strSql.Append(" where BTypeId in (SELECT id from dbo.fun_GetBtypeTreeForEmpTable(4,'0')  where BTypeId = id ");
            strSql.AppendFormat(" {0}) union all", btypeidens);

            // Second branch: one I_Btree row with SortID 1 and an I_MaxKey key of the listed
            // types, skipped when B_State is '-8' or when it has no sign-in images (cou > 0).
            strSql.Append(" select m.ID BTypeId ,m.FullName,Name ");
            strSql.Append(" ,sgroup FullSAPID,isnull(store,0) store,isnull(total,0) total,isnull(storecount,0) storecount  ");
            strSql.Append(" ,isnull(totalcount,0) totalcount,MainKey from");
            strSql.Append("  (SELECT m.ID,m.MainKey,m.Name,m.FullName,m.BTypeId,m.sgroup FROM ");
            strSql.Append(" (select top 1 id,  (select isnull(count(ibillid),0) from [I_SignInImages] where BustomerId in (SELECT maxid from I_MaxKey where TableName = 'I_Btree'and BelongID = B_ID)) cou,Name,MainKey,B_AllId FullName, BTypeId, sgroup");
            strSql.Append(" from dbo.I_Btree where SortID = 1 and MainKey in ");
            strSql.Append(" (select maxid from I_MaxKey where TableName = 'I_Btree' and Type in ");
            strSql.Append(" ('B0', 'B1', 'SB', 'SB1')) and (B_State is null or B_State <> '-8')) m where cou>0) m");
            strSql.Append(" LEFT JOIN");
            // storeb is 0 when the summed store is 0 and 1 otherwise; totalcount counts distinct
            // etypenames per group row.
            strSql.Append(" (select count(distinct etypename)totalcount,count(store)storecount,Btypeid,case when sum(store)=0 then 0 else 1 end storeb,MainKey,'0' total from (");
            strSql.Append(" select store,Btypeid,etypename,MainKey,yjlid MianKey  from (select sum(isstore)store,Btypeid,etypename,yjlid,MianKey,maxid MainKey  from (select * from (select etypename,case when pic='' or pic is null then '2' else '1' end isstore,m.MainKey,m.B_AllId ");
            strSql.Append(" btypeid,btypename,bcity b,yjlid  MianKey ");
            strSql.Append(" from [fun_GetSignImageList]('" + EscapeSql(typeid) + "') where yjlid = m.MianKey");
            strSql.Append(" )m ");
            strSql.Append(" union all select * from (select etypename,0 isstore,m.MainKey,m.B_AllId btypeid,btypename,bcity b,yjlid ");
            strSql.Append(" MianKey from [fun_GetSignImageList]('" + EscapeSql(typeid) + "') where yjlid = m.MianKey");

            strSql.Append(" ) mm) nn  group by");
            strSql.Append(" etypename,btypeid,yjlid,MianKey,maxid)n ");
            strSql.Append(" ) r on r.Btypeid= m.ID");

            // This branch is limited to the type-4 tree ids only, without date or employee-type
            // conditions.
            strSql.Append(" where m.ID in (SELECT id from dbo.fun_GetBtypeTreeForEmpTable(4,'0')  where BTypeId = id)");
            strSql.Append(" union all");

            // Third branch: rows of fun_GetBtypeTreeForEmpTable(1,'0') joined to counts keyed by
            // fun_GetBtreeName(m.B_AllId), then filtered against the type-4 tree plus btypeidenb.
            strSql.Append("  select ");
            strSql.Append(" (SELECT id from dbo.fun_GetBtypeTreeForEmpTable(4,'0')  where g.BTypeId = id)BTypeId ");
            strSql.Append(" , Name");
            strSql.Append(" , FullName");
            strSql.Append(" ,isnull(store,0) store");
            strSql.Append(" ,isnull(total,0) total");
            strSql.Append(" ,isnull(storecount,0) storecount");
            strSql.Append(" ,isnull(totalcount,0) totalcount");
            strSql.Append(" ,MainKey sgroup ");
            strSql.Append(" from");
            strSql.Append(" (SELECT  Name ,FullName,BTypeId,MainKey,'0' total FROM [dbo].[fun_GetBtypeTreeForEmpTable](1,'0')");
            strSql.Append(" ");
            strSql.Append(" ) g ");
            strSql.Append(" LEFT JOIN");
            strSql.Append(" (select count(distinct etypename)totalcount,count(store)storecount,Btypeid,case when sum(store)=0 then 0 else 1 end store from (");
            strSql.Append(" select * from (select etypename,case when pic='' or pic is null then '2' else '1' end store");
            strSql.Append(" ,dbo.fun_GetBtreeName(m.B_AllId) btypeid,btypename,bcity b");
            strSql.Append(" from [fun_GetSignImageList]('" + EscapeSql(typeid) + "'))n");
            strSql.Append(" group by");
            strSql.Append(" etypename,btypeid");
            strSql.Append(" ) r on r.btypeid= g.BtypeId");
            strSql.AppendFormat(" where g.BTypeId in (SELECT id from dbo.fun_GetBtypeTreeForEmpTable(4,'0')  where BTypeId = id {0})", btypeidenb);
            // Fourth branch: rows of GetSignImageList where Mainkey equals invanty, joined to
            // per-invanty sums where storecount adds isstore and totalcount counts rows.
            strSql.Append(" union all select t.BTypeId, bsort as FullName,bname as Name ,sapid as FullSAPID ");
            strSql.Append(" ,isnull(store,0) store,isnull(total,0) total,isnull(storecount,0) storecount ");
            strSql.Append(" ,isnull(totalcount,0) totalcount,t.Mainkey from (select bid as  BTypeId, bsort, bname, sapid, Mainkey from (select [bid] ,[bname] ,[bsort]");
            strSql.AppendFormat(" ,[sapid],[Mainkey]   from [dbo].[GetSignImageList]('{0}') where Mainkey = invanty)t", EscapeSql(typeid));
            strSql.Append(" ) t  left join");
            strSql.Append(" (select Mainkey,sum(storecount)storecount,sum(totalcount)totalcount from ");
            strSql.AppendFormat(" (select sum(isstore)storecount,count(isstore)totalcount,invanty Mainkey from  [dbo].[GetSignImageList]('{0}') n", EscapeSql(typeid));
            strSql.Append(" group by Mainkey,invanty)t)n");
            strSql.Append(" on t.Mainkey = n.Mainkey");
            // Appended right after the final ON clause, so the picture and image conditions become
            // part of the last LEFT JOIN's condition only.
            strSql.Append(havingchk);

            // 加载数据
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            // The table is the first result set of the single batched query.
            return dt;
        }

        /// <summary>
        /// 新增定位
        /// </summary>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            // Inserts one group row; billid is written as quoted text here, while update, delete
            // and lookups pass it through ToSqlNumber.
            StringBuilder strSql = new StringBuilder();

            strSql.Append("  insert into [dbo].[SeniorCallPlanning] ");
            strSql.Append("  (billid,etypeid,lodeName,beginTime,endTime,opreateTime)");
            strSql.Append("  values ");
            // The same date is stored as both beginTime and endTime, and opreateTime is the web
            // server's local time in yyyy-MM-dd HH:mm:ss form.
            strSql.AppendFormat("  ('{0}','{1}','{2}','{3}', '{4}', '{5}')", EscapeSql(billid), EscapeSql(etypeid), EscapeSql(name), EscapeSql(date), EscapeSql(date), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            strSql.Append(" ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 修改定位
        /// </summary>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            // Updates the row matched by a numeric billid; a non-numeric billid throws before the
            // update is sent, and begin and end again get the same date.
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" update [dbo].[SeniorCallPlanning] ");
            strSql.AppendFormat(" set etypeid ='{0}' ", EscapeSql(etypeid));
            strSql.AppendFormat(", lodeName = '{0}'", EscapeSql(name));
            strSql.AppendFormat(", beginTime = '{0}' ,endTime='{1}'", EscapeSql(date), EscapeSql(date));
            strSql.AppendFormat(" where billid = {0}", ToSqlNumber(billid));
            
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 根据客户编号查询客户表
        /// </summary>
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            // Both ids must parse as numbers; the result is an empty table when that group has no
            // link to that customer.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select * from [dbo].[CustomersByLode]");
            strSql.AppendFormat("where lodeid = {0} and customerid = {1}", ToSqlNumber(billid), ToSqlNumber(customerid));
            strSql.Append(" ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取客户定位组
        /// </summary>
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            // The count covers every SeniorCallPlanning row, with no join or filter, so it can
            // differ from the number of rows the joins below return.
            string appsql = "select count(billid) from [dbo].[SeniorCallPlanning]";
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(appsql));
            StringBuilder strSql = new StringBuilder();
            // The page is cut on level, numbered with ORDER BY (SELECT NULL), and num is then
            // numbered by etypename; today is 1 when beginTime falls on the same weekday name as
            // the current date, and isopen comes from per-etypeid CustomersByLode counts.
            strSql.Append(string.Format(@"WITH getbtypeID
                                        AS(SELECT Name, id
                                            FROM dbo.Emptype WITH (NOLOCK)
                                            WHERE MainKey = ParentID )
                                            SELECT * FROM (select ROW_NUMBER() OVER (ORDER BY q.etypename) as num,q.* from (select c.billid,c.lodeName,case when datename(weekday,c.beginTime) = datename(weekday,getdate()) then 1 else 0 end today,row_number()OVER(ORDER BY (SELECT NULL)) AS level,c.beginTime,c.endTime ,e.fullname AS etypename ,q.isopen
																			, c.etypeid FROM [dbo].[SeniorCallPlanning] c WITH (NOLOCK) join(select emptype.fullname, emptype.MainKey, greenemptype.State,greenemptype.Remarks,greenemptype.etypename, greenemptype.eid from greenemptype WITH (NOLOCK) 
																			left join emptype WITH (NOLOCK) on emptype.etypeid = greenemptype.etypeid )
                                            e on e.eid = c.etypeid left join(SELECT B.etypeid,b.isopen,count(1)cc FROM  [dbo].[CustomersByLode] B WITH (NOLOCK)
                                            INNER JOIN getbtypeID tt ON B.etypeid = tt.id group by  B.etypeid,b.isopen )q on e.eid = q.etypeid)q) qq
											WHERE level between {0} and {1}", page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查询定位组名重复
        /// </summary>
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            // Returns how many plans already use this name for this numeric etypeid; 0 means the
            // name is free for that employee type.
            string strsql = string.Empty;
            strsql = string.Format("select *  from [dbo].[SeniorCallPlanning] where lodeName = '{0}' and etypeid = {1}", EscapeSql(lodeName), ToSqlNumber(etypeid));

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            return dt.Rows.Count;
        }

        /// <summary>
        /// 删除定位组
        /// </summary>
        public override int DeleteBtypeLode(string num, string DBName)
        {
            // Both deletes use the same parsed number and go in one batch: the plan row by billid
            // and its customer links by lodeid. A non-numeric num throws before either runs.
            StringBuilder strSql = new StringBuilder();
            string numValue = ToSqlNumber(num);
            strSql.Append("delete from [dbo].[SeniorCallPlanning] ");
            strSql.AppendFormat(" where billid = {0}", numValue);
            strSql.Append("  delete from [dbo].[CustomersByLode]  ");
            strSql.AppendFormat(" where lodeid = {0}", numValue);
            strSql.Append(" ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取表格分页；
        /// </summary>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            // The count joins plans to groupsitem entries whose GroupID is the login id, matching
            // etypeid to groupItemId.
            string appsql = string.Format(@"select count(c.billid)
                                            from [dbo].[SeniorCallPlanning] c join groupsitem g
                                            on g.groupItemId = c.etypeid
                                            where GroupID = '{0}'", EscapeSql(loginid));


            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(appsql));
            StringBuilder strSql = new StringBuilder();
            // Paging uses TOP pagesize over the rows whose billid is not among the first page
            // billids ordered by etypename; for page 0, TOP 0 excludes nothing, so the first
            // pagesize rows come back.
            strSql.Append("SELECT TOP " + pagesize + " * FROM (select u.etypename ,c.billid,c.lodeName,c.beginTime,c.endTime, [open],[close]");
            strSql.Append(" FROM [dbo].[SeniorCallPlanning] c WITH (NOLOCK) join(select greenemptype.etypename, greenemptype.eid from greenemptype WITH (NOLOCK)) u on c.etypeid = u.eid ");
            // close and open are per-etypeid counts of CustomersByLode rows with isopen 0 and 1,
            // NULL when there are none.
            strSql.Append(" left join (SELECT B.etypeid,count(1)[close] FROM  [dbo].[CustomersByLode] B WITH (NOLOCK) where isopen = 0 group by  B.etypeid) e on e.etypeid = u.eid left join (SELECT B.etypeid,count(1)[open] FROM  [dbo].[CustomersByLode] B WITH (NOLOCK) where isopen = 1 group by  B.etypeid) eq on eq.etypeid = u.eid");
            strSql.Append(" where u.eid in (select groupItemId from groupsitem where GroupID = '" + EscapeSql(loginid) + "') and c.etypeid in (select groupItemId from groupsitem where GroupID = '" + EscapeSql(loginid) + "')");
            strSql.Append(") q");
            strSql.Append(" where billid not in (select top " + page + " billid from (select c.billid,u.etypename FROM [dbo].[SeniorCallPlanning] c WITH (NOLOCK) join(select greenemptype.etypename, greenemptype.eid from greenemptype WITH (NOLOCK)) u on c.etypeid = u.eid");
            strSql.Append(" where u.eid in (select groupItemId from groupsitem where GroupID = '" + EscapeSql(loginid) + "') and c.etypeid in (select groupItemId from groupsitem where GroupID = '" + EscapeSql(loginid) + "')");
            strSql.Append(") q");
            strSql.Append(" order by etypename)");
            strSql.Append(" order by etypename");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据销售表获取客户定位
        /// </summary>
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is inserted verbatim after "where 1=1" in the count and after the join
            // condition in the row query, so it must be empty or a fragment starting with "and"
            // that is valid in both places.
            string appsql = string.Format(@"SELECT count(billid) from [dbo].[SeniorCallPlanning] where 1=1 {0}", strWhere);
 
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(appsql));
            StringBuilder strSql = new StringBuilder();
            // Rows are cut on level, numbered with no defined order, then numbered by etypename in
            // num; today compares weekday names of now and beginTime.
            strSql.Append(string.Format(@"WITH getbtypeID
                                        AS(SELECT Name, id
                                            FROM dbo.Emptype WITH (NOLOCK)
                                            WHERE MainKey = ParentID )
                                            SELECT * FROM (select ROW_NUMBER() OVER (ORDER BY q.etypename) as num,q.*  from (select row_number()OVER(ORDER BY (SELECT NULL)) AS level,c.billid,c.lodeName,c.beginTime,c.endTime ,e.fullname etypename,case when DATENAME(weekday,getdate()) = DATENAME(weekday,c.beginTime) then 1 else 0 end today,c.etypeid
                                            FROM [dbo].[SeniorCallPlanning] c WITH (NOLOCK) join (select greenemptype.etypename,greenemptype.fullname, greenemptype.eid from greenemptype WITH (NOLOCK)) e on e.eid = c.etypeid {0}) q) qq
											WHERE level between {1} and {2}", strWhere, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取客户受众
        /// </summary>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere follows the LEFT JOIN's ON condition, so it either extends that condition
            // or starts a WHERE clause; num is numbered by customer id.
            strSql.Append(string.Format(@"select ROW_NUMBER() OVER (ORDER BY ff.id) as num,FullName,Name,ff.id,SortID from (SELECT c.sortID,c.isopen,b.FullName,b.Name,b.id FROM  [dbo].[CustomersByLode] c WITH (NOLOCK)
                                            left join I_Btree b WITH (NOLOCK) ON c.customerid = b.id {0})ff", strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取客户受众列表
        /// </summary>
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // The same strWhere follows "I_Btree C" in both queries, so the count matches the
            // filtered rows and the fragment may use alias C; pages are cut on level, numbered by
            // C.id.
            string appsql = string.Format(@"SELECT COUNT(C.id) FROM  I_Btree C WITH (NOLOCK) {0}", strWhere);
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(appsql));
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY q.level) as num, q.* FROM
                                              (SELECT  ROW_NUMBER() OVER (ORDER BY C.id) as level, * FROM  I_Btree C WITH (NOLOCK) {0}) q) y
                                              WHERE y.level between {1} and {2}", strWhere, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// Swaps the sortID of customer num with its neighbour in group lodeid: "up" takes the next
        /// higher sortID, any other operation the next lower.
        /// </summary>
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            // All three values are turned into numeric text first, so the eight placeholders below
            // receive only parsed numbers.
            lodeid = ToSqlNumber(lodeid);
            sort = ToSqlNumber(sort);
            num = ToSqlNumber(num);
            StringBuilder strSql = new StringBuilder();
            if (operation == "up")
            {
                // Order matters: the first update moves customer num to the neighbour's sortID,
                // and the second then finds the other row that now shares that value and gives it
                // the old sort, e.g. sort 3 with a neighbour at 5 leaves num at 5 and the
                // neighbour at 3.
                strSql.Append(string.Format(@"update [dbo].[CustomersByLode]
                                                set sortID = 
                                                (select top 1 sortID from [dbo].[CustomersByLode] where lodeid = {1} and sortID >  {4} order by sortID asc)
                                                where sortID = {5} and customerid = {6} and lodeid = {7}
                                                update [dbo].[CustomersByLode]
                                                set sortID = {0}
                                                where sortID = 
                                                (select sortID from [dbo].[CustomersByLode] where lodeid = {2} and  customerid = {3}) and lodeid = {1} and customerid <> {3} ", sort, lodeid, lodeid, num, sort, sort, num, lodeid));

            }
            else
            {
                strSql.Append(string.Format(@"update [dbo].[CustomersByLode]
                                                set sortID = 
                                                (select top 1 sortID from [dbo].[CustomersByLode] where lodeid = {1} and sortID <  {4} order by sortID desc)
                                                where sortID = {5} and customerid = {6} and lodeid = {7}
                                                update [dbo].[CustomersByLode]
                                                set sortID = {0}
                                                where sortID = 
                                                (select sortID from [dbo].[CustomersByLode] where lodeid = {2} and  customerid = {3}) and lodeid = {1} and customerid <> {3} ", sort, lodeid, lodeid, num, sort, sort, num, lodeid));
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 将数值参数转换为SQL数值文本
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            decimal number;
            // Accepts surrounding whitespace, a leading sign and a decimal point in invariant
            // culture; thousands separators, exponents, null and empty input fail, e.g. " 12 "
            // gives "12" and "1,000" throws.
            if (!decimal.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                throw new ArgumentException("Value is not a number.", "value");
            }
            // Invariant formatting always uses "." for decimals and keeps the parsed scale, so
            // "-3.50" stays "-3.50" and is placed unquoted in the SQL.
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
