/*
 * Runs SQL Server text queries for customer follow-up reminders and a product list, each through
 * the helper returned by SQLDBManger.getDbHelper for the given database name. GetBaiFangCusinfo
 * runs a fixed series of update and delete statements for their side effects. The four reminder
 * methods each build one query over company_baifang_cusinfo, left-joined to t_vipcard and t_type
 * and filtered by a date range, and return the first result table. GetPtypeList first runs
 * permission lookups for the login to set three flags, then picks the SQL to run from them. Caller
 * text goes into the SQL through EscapeSqlText, except ename, which has its line breaks turned
 * into spaces.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        #region 删除
        /// <summary>
        /// 删除业务
        /// </summary>
        /// <returns></returns>
        public override DataTable GetBaiFangCusinfo(string DbName, string Btypeid)
        {
            StringBuilder sb = new StringBuilder();

            // Nothing fills this table, so the caller always gets an empty DataTable back; the
            // method's effect is entirely on the database.
            DataTable dt = new DataTable();
            StringBuilder str = new StringBuilder();            //创建字符串对象
            string aa = "";

            string number = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(aa, 0);
            // Only when sqltoname returns the text "1" is every hd_smssendtype row marked
            // Deleted=1 before the deletes below run.
            if (number == "1")
            {

                str = new StringBuilder();
                str.Append("update hd_smssendtype set Deleted=1");
                // sw is 1 when at least one row was updated, otherwise 0.
                int sw = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString()) > 0 ? 1 : 0;    //ExecuteSql()运行str
            }

            //删除 数据库sql
            sb.Append(@" DELETE FROM hd_smssendtype WHERE typename  LIKE   '%满意度%' ");
            // The order matters here. If the update above ran, no hd_smssendtype row still has
            // deleted=0, so the subquery is empty. NOT IN an empty set is true for every row, so
            // every hd_smssendfilter row is removed.
            sb.Append(@" DELETE FROM hd_smssendfilter WHERE ftypeid NOT IN (SELECT sid FROM hd_smssendtype WHERE deleted=0) ");
            sb.Append(@"");
            sb.Append(@"");
            sb.Append(@"");
            sb.Append(@"");
            sb.Append(@"");
            sb.Append(@"");
            sb.Append(@"");
            // Both statements go to the server as one batch string, kept apart by the leading
            // space of each literal; flag is true when the batch reports any affected rows.
            bool flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0 ? true : false;

            // Btypeid is appended directly after the alias t, so it has to bring its own leading
            // space and clause. With an empty Btypeid, every row of
            // eis.dbo.company_baifang_cusinfo is deleted, and this names that database explicitly
            // rather than relying on DbName's default.
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("delete t from eis.dbo.company_baifang_cusinfo t" + Btypeid + "");

            // With no WHERE clause, this empties posms.
            string sqlzl = " delete from posms ";
            int esz = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlzl);
            return dt;
        }
        #endregion

        #region 新版提醒
        /// <summary>
        /// 服务提醒-规划
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <returns></returns>
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // Selects open reminders (handletype=0, not deleted) whose RemindDate falls between
            // bdate and edate. Dates are compared as yyyy-mm-dd strings (style 120), so bdate and
            // edate must use that format. ename sits on a -- comment line, and replacing its line
            // breaks keeps the rest of that line commented out. GHHours is ServDate, or RemindDate
            // when ServDate is null, plus ServDays. For example, a ServDate of day D with ServDays
            // 3 gives D+3. That string converts to midnight for the getdate() comparison, so from
            // D+3 00:00 onward State shows the red-font HTML overdue label.
            string sql = @"
SELECT CusName,RemindDate,tel,carplate,ServDate,GHHours,carbrand,CardPrice,LastServDate,
[State]=case when getdate()>GHHours then '<font color=red>过期</font>' else '未完成' end,
OpName,number	,typename 
FROM 
	(
	SELECT CusName,tel,carplate,cardprice,
	convert(varchar(10),RemindDate,120) RemindDate,
	convert(varchar(10),ServDate,120) ServDate,
	convert(varchar(10),dateadd(day,ServDays,isnull(ServDate,RemindDate)),120) GHHours,
	--再过 ServDays 天后（即:" + (ename ?? "").Replace("\r", " ").Replace("\n", " ") + @" 在这里为 工期天数）
					datediff(day,convert(varchar(10),RemindDate,120),convert(varchar(10),getdate(),120)) otdays,--与当前时间相比;同：idate
					carbrand,opName,convert(varchar(10),LastServDate,120) LastServDate,
					t_type.number,t_type.typename
					FROM company_baifang_cusinfo t 
					left join t_vipcard on t.cardid=t_vipcard.number
                    left join t_type on t_vipcard.SubType=t_type.number 
                    where 
	               handletype=0 and t.isdeleted=0 and convert(varchar(10),RemindDate,120)>='" + EscapeSqlText(bdate) + @"'
                    and convert(varchar(10),RemindDate,120)<='" + EscapeSqlText(edate) + @"'	--初始日期自取
	               )t
	               where 1=1  
	order by RemindDate,cusname,tel ";

            // Query returns a DataSet, and only its first table is returned.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 服务提醒-续保
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <param name="ename"></param>
        /// <returns></returns>
        public override DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // Mirrors JsonGetGuihua but keeps handled reminders (handletype<>0) and maps
            // handletype 1 to 5 onto fixed state labels, with any other value getting the
            // next-visit label. otdays, the days from RemindDate to today, is exposed as day.
            // There is no ORDER BY, so row order is whatever the server returns.
            string sql = @"
SELECT CusName,RemindDate,tel,
carplate,Lastservdate,otdays day,carbrand,
number,typename,
[state]=case when handletype=1 then '<font color=red>通过任务处理</font>' 
             when handletype=2 then '失败' 
             when handletype=3 then '设置无意向' 
             when handletype=4 then '成功' 
             when handletype=5 then '退回' 
             else '设置下次访问日期' 
             end            ,
OpName
FROM 
	(
						SELECT CusName,tel,carplate,cardprice,
						convert(varchar(10),RemindDate,120) RemindDate,
						convert(varchar(10),ServDate,120) ServDate,
	--再过 ServDays 天后（即:" + (ename ?? "").Replace("\r", " ").Replace("\n", " ") + @" 在这里为 工期天数）
						datediff(day,convert(varchar(10),RemindDate,120),convert(varchar(10),getdate(),120)) otdays,--与当前时间相比;同：idate
						carbrand,opName,convert(varchar(10),LastServDate,120) LastServDate,
						t_type.number,t_type.typename,handletype
						FROM company_baifang_cusinfo t 
                        left join t_vipcard on t.cardid=t_vipcard.number
                        left join t_type on t_vipcard.SubType=t_type.number 
                        where 
						handletype<>0 and t.isdeleted=0 and convert(varchar(10),RemindDate,120)>='" + EscapeSqlText(bdate) + @"'
                        and convert(varchar(10),RemindDate,120)<='" + EscapeSqlText(edate) + @"'	--初始日期自取
	)t where 1=1  
	 ";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 服务提醒-预约
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // This fragment closes the quoted lower bound and opens the upper bound for EstDate,
            // so it has to sit between two escaped date values.
            string betweenDates = @"'	--自取
		and convert(varchar(10),EstDate,120)<=  '";
            // Closes the upper bound, then adds two UNION ALL branches, from activemobile and
            // cy_activesign. UNION ALL matches columns by position and takes its names from the
            // first branch. So each branch must keep the first branch's 14 columns in the same
            // order, which is why typenumber here surfaces as number outside. For activemobile,
            // taskSource 'unknown' maps to scheduled 0, 'offhook' to 1 and anything else to 3;
            // club sign-ups are fixed at 2.
            string afterDates = @"'	--自取
UNION ALL 
--远程邀约未确认 unknown；通知未接通 offhook；已加微信 wx
SELECT MobileName CusName,Mobile tel,'  ' cardplate,
		convert(varchar(10),FactServDate,120) EstDate,
		convert(varchar(10),FactServDate,120) FactServDate,--预计到访时间，默认与联系预计时间相同
		'  ' carbrand,
		  case when taskSource='unknown' then 0 
		       when taskSource='offhook' then 1 
               else 3 end scheduled,
		320 typenumber,'无' typename,
        0 cardprice,
		convert(varchar(10),createtime,120) RemindDate,convert(varchar(10),createtime,120) LastServDate,
		datediff(day,convert(varchar(10),FactServDate,120),convert(varchar(10),getdate(),120)) idate,--与当前时间相比
        case when InviteSource='' then '远程邀约' else InviteSource+'邀约' end as handletype

FROM [Top_101].eis.dbo.activemobile 
WHERE 		FactServDate is not null --有预计到访
		--and taskSource in('unknown','offhook')
		and taskSource not like '%yyrun%'--远程预约任务，配合activemobile
UNION ALL 
--俱乐部活动报名 notnull 俱乐部活动走报名，无预计，报名日期视作真正到访日Date，fenxiang
SELECT MobileName CusName,Mobile tel,'  ' cardplate,
		convert(varchar(10),createtime,120) EstDate,--预计到访时间
		convert(varchar(10),createtime,120) FactServDate,--预计到访时间，默认与联系预计时间相同
		'  ' carbrand,
		2 scheduled,
        320 typenumber,'【俱乐部活动】' typename,
        0 cardprice,
		convert(varchar(10),createtime,120) RemindDate,convert(varchar(10),createtime,120) LastServDate,
		datediff(day,convert(varchar(10),createtime,120),convert(varchar(10),getdate(),120)) idate,--与当前时间相比
        '【俱乐部活动报名】' as handletype
		 
		--INSERT INTO activemobile (MobileName ,Mobile,taskSource,CreateTime,typesource,SecondType,isSend ,activeid,FactServDate,sex,carplate,invitesource , entrance ,earliest) 
FROM Top_101.eis.dbo.cy_activesign 
WHERE 		
		--taskSource in('unknown','offhook')
		taskSource like '%yyrun%'--远程预约任务，配合activemobile
		and typesource=5
		--注释掉的代码保留作对比学习之用 
		--SELECT '2' CusName,'1' tel,'  ' cardplate,
		--'2017-01-01' EstDate,--预计到访时间
		--'2017-01-01' FactServDate,--预计到访时间，默认与联系预计时间相同
		--'  ' carbrand,
		--2 scheduled,
  --    320 typenumber,'亲，C4L系列新车居现场教试乘~' typename,
  --      0 cardprice,
		--CreateTime RemindDate,CreateTime LastServDate,
		--1 idate,--与当前时间相比

	) t  
left join [Top_101].eis.dbo.T_User
on t.FirstName=T_user.AccountNumber  right join eis.dbo.t_vipcard
on t.tel=t_vipcard.cardholdermobile
where 
1=1 ";
            // The declare/set lines are SQL comments and have no effect. The first branch reads
            // through the four-part [Top_101].eis.dbo names. The outer RIGHT JOIN keeps every row
            // of the local eis.dbo.t_vipcard, including cards with no matching reminder tel, and
            // those rows carry NULL reminder columns. state maps scheduled 0 to 3 onto labels; any
            // other value becomes the fallback label.
            string sql = @"-- declare @ename char(2)
-- set @ename='有'
-- declare @date1 char(10)
-- set @date1='2017-01-01'
-- declare @date2 char(10)
-- set @date2= '2017-12-31'

SELECT CusName,RemindDate as day,tel,cardplate,Lastservdate,--idate day,
	FactServDate as EstDate,--预计到访时间
	carbrand,scheduled,number,typename,	
	USERNAME OpName,num,FirstName,	cardprice,
	[state] = case 
	when scheduled=0 then '未通知' 
	when scheduled=1 then '已发短信' 
	when scheduled=2 then '已拨打电话' 
	when scheduled=3 then '已确认' 
	--when scheduled=4 then '【微信发送】' 
	--when scheduled=5 then '【微信已读】' 
	else '其他' 
	end
FROM 
	( 	--车友追踪notnull 联系预计时间
	SELECT CusName,tel,cardplate,
		convert(varchar(10),EstDate,120) EstDate,
		convert(varchar(10),EstDate,120) FactServDate,--预计到访时间，默认与联系预计时间相同
		carbrand,scheduled,t_type.number,t_type.typename,
        cardprice,
		convert(varchar(10),RemindDate,120) RemindDate,
		convert(varchar(10),LastServDate,120) LastServDate ,
		--- 时间
		datediff(day,convert(varchar(10),RemindDate,120),convert(varchar(10),getdate(),120)) idate,--与当前时间相比
		handletype
	FROM [Top_101].eis.dbo.company_baifang_cusinfo t 
    left join [Top_101].eis.dbo.t_vipcard on t.cardid=t_vipcard.number
    left join [Top_101].eis.dbo.t_type on t_vipcard.SubType=t_type.number 
    where  
		handletype=0 and t.isdeleted=0			--自取 没结束
		and EstDate is not null  --有预约时间
		and convert(varchar(10),EstDate,120)>= '" + EscapeSqlText(bdate) + betweenDates + EscapeSqlText(edate) + afterDates + EscapeSqlText(ename)
                + "" + EscapeSqlText(edate) + "" + EscapeSqlText(bdate) + "" + EscapeSqlText(ename)
                + "" + EscapeSqlText(bdate) + betweenDates + EscapeSqlText(edate) + afterDates + EscapeSqlText(ename)
                + "" + EscapeSqlText(bdate) + betweenDates + EscapeSqlText(edate) + afterDates + EscapeSqlText(ename)
                + "" + EscapeSqlText(edate) + "" + EscapeSqlText(bdate) + "" + EscapeSqlText(ename) + " order by Estdate ";



            // The result is sorted by EstDate through the trailing order by.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 服务提醒-危访
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <param name="ename"></param>
        /// <returns></returns>
        public override DataTable JsonGetWeifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // Reads EDays from open danger-flagged rows (wfflag=1, handletype=0). Only the first
            // returned row's value is used below, as the day offset for the upper bound.
            string sql = @" select isnull(EDays,0) as EDays 
							from company_baifang_cusinfo where wfflag=1 and not EDays is null and handletype=0 " + EscapeSqlText(bdate) + "" + EscapeSqlText(edate) + "" + EscapeSqlText(ename) + "";
            DataTable dtprmt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // weiHead ends partway through a -- comment line, and weiBody finishes that line.
            // ename must go between them, and a date value must follow weiBody, whose final quote
            // opens the lower-bound literal.
            string weiHead = @" 
SELECT CusName,tel,carplate,RemindDate,LastServDate, otdays, wfday,carbrand,'' EDays,
'' EndDate,OpName, number,typename
FROM 
				(
	            SELECT CusName,tel,carplate,cardprice,
				convert(varchar(10),RemindDate,120) RemindDate,
				convert(varchar(10),ServDate,120) ServDate,
	            --再过 ServDays 天后（即:";
            // otdays and wfday are both the day count from RemindDate to today. A NULL RemindDate
            // is treated as today in the date filter.
            string weiBody = @" 在这里为 工期天数）
                datediff(day,RemindDate,convert(varchar(10),getdate(),120)) otdays, --与当前时间相比
				datediff(day,RemindDate,convert(varchar(10),getdate(),120)) wfday,
				CarBrand  ,ServMile,OpName,
				'' EndDate,
				t_type.number,t_type.typename,convert(varchar(10),LastServDate,120) LastServDate
                FROM company_baifang_cusinfo t 
				left join t_vipcard on t.cardid=t_vipcard.number
                left join t_type on t_vipcard.SubType=t_type.number 
                where  t.isdeleted=0 and wfflag=1		
				and convert(varchar(10),isnull(RemindDate,convert(varchar(10),getdate(),120)),120)>='";
            // There are three ways to form the upper bound. When EDays is found, the bound is
            // RemindDate plus EDays days. When the found value is empty, it is RemindDate itself.
            // When no rows are found, it is today.
            if (dtprmt.Rows.Count > 0)
            {
                if (dtprmt.Rows[0][0].ToString() != "")
                {

                    // The EDays text is spliced in as dateadd's day count, so it must be numeric.
                    // For example, with EDays 7 a row qualifies only if RemindDate+7 is on or
                    // before edate, so RemindDate can be at most seven days before edate.
                    string weiSql = @" 
SELECT CusName,tel,carplate,RemindDate,LastServDate, otdays, wfday,carbrand,'' EDays,
EndDate,OpName, number,typename
FROM 
				(
	            SELECT CusName,tel,carplate,cardprice,
				convert(varchar(10),RemindDate,120) RemindDate,
				convert(varchar(10),ServDate,120) ServDate,
	            --再过 ServDays 天后（即:" + (ename ?? "").Replace("\r", " ").Replace("\n", " ") + weiBody + EscapeSqlText(bdate) + @"' --初始日期自取
								and convert(varchar(10),dateadd(day," + dtprmt.Rows[0][0].ToString() + @",isnull(RemindDate,convert(varchar(10),getdate(),120))),120)<='" + EscapeSqlText(edate) + @"' --初始日期自取
                --limit	--offset
                --5	--0
                )t
				 where (1=1)     " + EscapeSqlText(bdate) + "" + EscapeSqlText(edate) + "" + EscapeSqlText(ename) + "" + EscapeSqlText(bdate) + "" + EscapeSqlText(edate) + "";

                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(weiSql).Tables[0];
                }
                else
                {

                    // Same shape as weiHead, bounding RemindDate (or today when it is NULL)
                    // between bdate and edate with no offset.
                    string weiSql = weiHead + (ename ?? "").Replace("\r", " ").Replace("\n", " ") + weiBody + EscapeSqlText(bdate) + @"'  --初始日期自取
								and convert(varchar(10),isnull(RemindDate,convert(varchar(10),getdate(),120)),120)<='" + EscapeSqlText(edate) + @"'  --初始日期自取
                --limit	--offset
                --5	--0
                )t
				 where (1=1)  ";

                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(weiSql).Tables[0];

                }


            }
            else
            {

                // With no EDays row, the upper test compares today with edate, so an edate before
                // today returns no rows at all, whatever the RemindDate values.
                string weiSql = weiHead + (ename ?? "").Replace("\r", " ").Replace("\n", " ") + weiBody + EscapeSqlText(bdate) + @"' --初始日期自取
								and convert(varchar(10),dateadd(day,0,convert(varchar(10),getdate(),120)),120)<='" + EscapeSqlText(edate) + @"' --初始日期自取
                --limit	--offset
                --5	--0
                )t
				 where (1=1)	 ";

                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(weiSql).Tables[0];

            }


            // dt holds the result of whichever branch ran.
            return dt;
        }

        #endregion

        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            #region 判断功能开启 为预留

            // The three flags stay empty when their lookup returns no rows. yjzs and wlxl can be
            // "", "0" or "1"; czkcx is always set to "0" or "1".
            string yjzs = "";
            string czkcx = "";
            string wlxl = "";
            string SqlAI = "select SeeType from t_usergroup where loginid='" + EscapeSqlText(loginid) + "'";
            DataTable GXIDTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(SqlAI).Tables[0];
            if (GXIDTable != null && GXIDTable.Rows.Count > 0)
            {
                // A bit column read through ToString gives "True" or "False", so yjzs is "1" only
                // for a true SeeType on the first returned row.
                if (GXIDTable.Rows[0]["SeeType"].ToString().Equals("True"))
                {
                    yjzs = "1";
                }
                else
                {
                    yjzs = "0";
                }
            }
            // czkcx is "1" when any group of this login has FunctionId 2, and the login itself
            // also has FunctionId 2 in S_UserFunction.
            SqlAI = string.Format(@"select GroupId  from S_GroupFunction
where  GroupId in(
	SELECT GroupID FROM S_UserGropName 
where LoginID=(SELECT LoginId FROM S_UserFunction where LoginID='{0}' and FunctionId=2))
and  FunctionId=2", EscapeSqlText(loginid));
            GXIDTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(SqlAI).Tables[0];
            if (GXIDTable != null && GXIDTable.Rows.Count != 0)
            {
                czkcx = "1";
            }
            else
            {
                czkcx = "0";
            }
            SqlAI = string.Format(@"select GroupId  from S_GroupFunction
where  GroupId in(
	SELECT GroupID FROM S_UserGropName 
where LoginID=(SELECT LoginId FROM S_UserFunction where LoginID='{0}' and FunctionId=1011))
and FunctionId=1011", EscapeSqlText(loginid));//1011=商品零售价表
            GXIDTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(SqlAI).Tables[0];
            if (GXIDTable != null && GXIDTable.Rows.Count > 0)
            {
                // wlxl becomes "1" only when the first returned GroupId is 1. The query has no
                // ORDER BY, so with several groups the outcome depends on server row order.
                if (GXIDTable.Rows[0]["GroupId"].ToString().Equals("1") == true)
                {
                    wlxl = "1";
                }
                else
                {
                    wlxl = "0";
                }
            }
            #endregion
            string sql = "";
            string strWhere = "";
            // The Parid filter is built only for a non-empty Parid.
            if (!string.IsNullOrEmpty(Parid))
            {
                strWhere = strWhere + "" + EscapeSqlText(Parid) + "" + EscapeSqlText(Parid) + "";
                if (Parid == "")
                {
                    strWhere = "";
                }
            }
            // UserCode must not be null, since Trim is called on it. A non-blank UserCode discards
            // any Parid filter and builds the code, name, standard, type and pinyin filter in its
            // place.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                strWhere = "";
                strWhere = strWhere + "" + EscapeSqlText(UserCode) + "" + EscapeSqlText(FullName) + "" + EscapeSqlText(Stand) + "" + EscapeSqlText(Type) + "" + EscapeSqlText(PY) + "";
            }
            // Only the path with yjzs "1", wlxl not "1" and czkcx "0" adds loginid to the SQL. For
            // example, SeeType True, no 1011 group (wlxl "") and no function-2 group gives this
            // path. Every other combination uses strWhere alone.
            if (yjzs == "1" && wlxl != "1")
            {
                if (czkcx == "1")
                {
                    sql = "" + strWhere + "";
                }
                else
                {
                    sql = "" + strWhere + "" + EscapeSqlText(loginid) + "";
                }
            }
            else
            {
                sql = "" + strWhere + "";
            }
            // As with the reminder methods, only the first table of the DataSet is returned.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
    }
}
