/*
 * Builds raw SQL text and runs it against the database chosen by DBName through
 * SQLDBManger.getDbHelper. The queries cover customer sign-in lists, online users, per-customer
 * sign-in day counts and plan inserts. Most methods turn optional arguments into WHERE fragments,
 * skipping empty ones and doubling single quotes inside quoted values, then append them to a query
 * held in a StringBuilder or string. GetBtypeSignList runs two queries in sequence: the first only
 * sets count, and the second pages a view with the same filter text, then fills Data218 with
 * minute gaps between adjacent rows. DeleteCollectionInfo sets State to 0, which
 * GetCollectionInfoList's state = 1 filter then excludes; no state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Globalization;

namespace DBUtility.WEBEditionName
{
   public partial    class SyraNixV81 : BaseWEBEditionName
    {
        #region 获取客户签到列表 - 定时计划 - 新维护
        /// <summary>
        /// 获取客户签到列表 - 定时计划 - 新维护
        /// </summary>
        /// <param name="loginid">登录人编码</param>
        /// <param name="EtypeId">员工编码</param>
        /// <param name="BtypeId">往来单位编码</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="page">起始行</param>
        /// <param name="pagesize">每页行数</param>
        /// <param name="count">总行数</param>
        /// <param name="DBName">账套名称</param>
        /// <param name="maxAccuracy">精确度最大值</param>
        /// <param name="minAccuracy">精确度最小值</param>
        /// <returns>数据集</returns>

        public override DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName, string maxAccuracy, string minAccuracy)
        {
            // Returns one page of sign-in rows and sets count to the number of rows matching all
            // filters before paging. page is a zero-based row offset and pagesize the row count:
            // page 0 with pagesize 20 gives RowNumber 1 to 20, and page 20 gives 21 to 40. An
            // empty or null filter argument adds no condition.
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            #region 拼接组织结构下属等SQL语句
            // strWhere collects every optional condition. Each fragment starts with AND, and any
            // SQL line comment in it ends with a newline, so it can follow a WHERE clause that
            // already has a condition and can be reused by the second query.
            string strWhere = "";
            // eworgnoStr is appended right after the quoted loginid inside the REF subquery's
            // WHERE, so it narrows that subquery; it stays empty when no EtypeId is given.
            string eworgnoStr = "";
            // Without a loginid no warehouse permission condition is added. With one, an EtypeId
            // equal to loginid or an empty EtypeId adds the comma check plus the containment
            // check, while a different EtypeId adds only the containment check.
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))
                {
                    if (EtypeId == loginid)
                    {
                        eworgnoStr = "AND ewo.EmployeeCode = '" + EtypeId.Replace("'", "''") + "'";
                        // The first part passes a row when BD.TypeName has no comma, or when the
                        // user's WorkPlaceCode equal to that TypeName has none. The second keeps
                        // rows whose trimmed TypeName occurs inside the user's trimmed
                        // WorkPlaceCode: with "A01,A02" and TypeName "A02", CHARINDEX gives 5,
                        // above 0. Because this is a substring test, "A0" passes as well. Each REF
                        // subquery is used as a single value, so it must find at most one row or
                        // SQL Server raises an error.
                        strWhere += "--（查询仓库权限）\n" +
                                     "  AND  ( CHARINDEX(',',  " +
                                   "   dbo.Rtrim((SELECT REF.WorkPlaceCode FROM dbo.ReFactoryUser(nolock) AS REF WHERE REF.EmployeeCode = '" + loginid.Replace("'", "''") + "' and REF.workplacecode=BD.TypeName)) " +
                                   "  ) <= 0  OR  CHARINDEX(',', BD.TypeName) <= 0 )   -- 仅查询自己的仓库权限\n" +
                                   "  AND CHARINDEX( dbo.Rtrim(BD.TypeName)  ,    dbo.Rtrim((SELECT REF.WorkPlaceCode  FROM dbo.ReFactoryUser(nolock) AS REF  WHERE REF.EmployeeCode = '" + loginid.Replace("'", "''") + "'" + eworgnoStr +
                                   "-- AND   BD.TypeName  =  REF.WorkPlaceCode-- 一个仓库一个人just for sql2014 \n" +
                                   "))) >0  --CHARINDEX( 分类  , dbo. RTRIM (当前登陆人可查分类))大于0。其他查为null  \n" +
                                   "  AND BD.TypeName IS NOT NULL";
                    }
                    else
                    {
                        eworgnoStr = "AND ewo.EmployeeCode = '" + EtypeId.Replace("'", "''") + "'";
                        // Only the containment check applies here; a NULL TypeName makes CHARINDEX
                        // return NULL, and the last condition drops such rows explicitly as well.
                        strWhere += "--（查询仓库权限）\n" +
                                            "  AND CHARINDEX( dbo.Rtrim(BD.TypeName)  ,    dbo.Rtrim((SELECT REF.WorkPlaceCode  FROM dbo.ReFactoryUser(nolock) AS REF  WHERE REF.EmployeeCode = '" + loginid.Replace("'", "''") + "'" + eworgnoStr +
                                            "))) >0  --CHARINDEX( 分类  , dbo. RTRIM (当前登陆人可查分类))大于0。其他查为null  \n" +
                                            "  AND BD.TypeName IS NOT NULL";
                    }
                }
                else
                {
                    // EtypeId is empty in this branch, so eworgnoStr is still empty and the REF
                    // subquery is keyed by loginid alone.
                    strWhere += "--（查询仓库权限）\n" +
                               "  AND  ( CHARINDEX(',',  " +
                             "   dbo.Rtrim((SELECT REF.WorkPlaceCode FROM dbo.ReFactoryUser(nolock) AS REF WHERE REF.EmployeeCode = '" + loginid.Replace("'", "''") + "' and REF.workplacecode=BD.TypeName)) " +
                             "  ) <= 0  OR  CHARINDEX(',', BD.TypeName) <= 0 )   -- 仅查询自己的仓库权限\n" +
                             "  AND CHARINDEX( dbo.Rtrim(BD.TypeName)  ,    dbo.Rtrim((SELECT REF.WorkPlaceCode  FROM dbo.ReFactoryUser(nolock) AS REF  WHERE REF.EmployeeCode = '" + loginid.Replace("'", "''") + "'" + eworgnoStr +
                             "-- AND   BD.TypeName  =  REF.WorkPlaceCode-- 一个仓库一个人just for sql2014 \n" +
                             "))) >0  --CHARINDEX( 分类  , dbo. RTRIM (当前登陆人可查分类))大于0。其他查为null  \n" +
                             "  AND BD.TypeName IS NOT NULL";
                }
            }
            #endregion

            #region 区分 城市 精确度 经纬度范围
            // accuracyValue only receives the TryParse result; the raw text of minAccuracy or
            // maxAccuracy is what gets appended.
            double accuracyValue;
            if (!string.IsNullOrEmpty(BtypeId))
            {
                // Exact match on the business unit code; in the second query BD.Code resolves to
                // the joined T2.Code column.
                strWhere = strWhere + "--往来单位编码\n\t " +
                    "   AND BD.Code ='" + BtypeId.Replace("'", "''") + "'\n";
            }
            // Both time bounds are inclusive, written as >= and <= against GR.SignTime.
            if (!string.IsNullOrEmpty(BeginTime))
            {
                strWhere = strWhere + "--选取的开始时间\n\t " +
                    "   AND GR.SignTime >='" + BeginTime.Replace("'", "''") + "'\n";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                strWhere = strWhere + "--选取的结束时间\n\t " +
                    "   AND GR.SignTime <='" + EndTime.Replace("'", "''") + "'\n";
            }
            // The bound is appended unquoted, and only when it parses as a double in the invariant
            // culture, e.g. "15.5". Text such as "15,5" or "abc" fails TryParse and adds no
            // condition.
            if (!string.IsNullOrEmpty(minAccuracy) && double.TryParse(minAccuracy, NumberStyles.Float, CultureInfo.InvariantCulture, out accuracyValue))
            {
                strWhere = strWhere + "--精确度最小值\n\t " +
                    "   AND GR.Accuracy >=" + minAccuracy;
            }
            // The same rule applies to the upper bound. With both bounds present the filter keeps
            // min <= Accuracy <= max, so a minimum above the maximum yields no rows.
            if (!string.IsNullOrEmpty(maxAccuracy) && double.TryParse(maxAccuracy, NumberStyles.Float, CultureInfo.InvariantCulture, out accuracyValue))
            {
                strWhere = strWhere + "--精确度最大值\n\t " +
                    "   AND GR.Accuracy <=" + maxAccuracy;
            }
            #endregion
            // Only SQL line comments are appended here; the server ignores them, so this block
            // does not change the result.
            sb.Append(@"--AND [RowNumber] >= (@page+1) AND[RowNumber] <= (@page + @pagesize)
            --SELECT  * FROM   (SELECT 
            --ROW_NUMBER() OVER(  ORDER BY  ISNULL(ReOrgnization.CountOfSigniIn,100) DESC, ISNULL(XTZD BtypeCountXTZD,100) DESC, Btype.Code ASC, GR.SignTime DESC ) AS  RowNumber, 
            --CASE  WHEN ISNULL(Btype.[Data01],100)<> 100 THEN  Btype.[Data01] Else  ReOrgnization.CountOfSigniIn END  命中率排站,
            --CASE  WHEN ISNULL(Btype.[Data06],100)<> 100 THEN   Btype.[Data06]   Else   XTZD BtypeCountXTZD  END    终端执行规范排站,
            --GR.NUB 唯一键, * FROM (
");
            // orgCount is the row count of subordinate, the same on every row, so the ORDER BY
            // below effectively sorts by CreatTime descending. keystr joins the trimmed unit code
            // and the sign date as code_yyyy-MM-dd, after style 111 slashes are replaced by
            // dashes. Coordinates and Accuracy become text and are blank when that text is '0'.
            // Data120 shows SceneImageNum, a slash, then the unit's count of active work plans,
            // with a NULL count shown as 0, e.g. "3/2".
            sb.Append(@"    select TempSign.* from ( SELECT  
                                                    (select count(*) from subordinate ) as orgCount,
                                                    BD.BTypeID AS BTypeID, -- 往来单位ID
                                                    RTRIM(BD.Code)+'_'+  replace(convert(varchar(20),CONVERT(datetime,gr.SignTime),111 ),'/','-' )  as keystr,
                                                   gr. NUB, -- 往来单位编码
                                                    BD.Code AS BtypeCode, -- 往来单位编码
                                                    BD.FullName AS BtypeName, -- 往来单位全称
                                                    BD.Data12 AS BtypeXZQH, -- 往来单位行政区划
                                                    GR.LocalPhotoPath AS LocalPhotoPath, -- 本地图片路径
                                                    ED.Code AS EtypeCode, -- 员工编码
                                                    ED.FullName AS EmployeeCode, -- 员工姓名
                                                    (CASE ED.IfInUse WHEN 1 THEN '在职' WHEN 0 THEN '离职' ELSE '' END) AS EtypeIfInUse, -- 员工离职状态
                                                    '' AS Data218, -- 回填单据时间

                                                    (CASE WHEN Convert(varchar(100), GR.SignTime,25) = '' THEN NULL ELSE Convert(varchar(100), GR.SignTime,25) END) AS CreatTime, -- 创建单据时间
                                                    (CASE WHEN Convert(varchar(100), GR.SignTime,25) = '' THEN NULL ELSE Convert(varchar(100), GR.SignTime,25)END) AS SignTime, -- 拜访时间
                                                    (CASE WHEN Convert(varchar(100), GR.SignTime,25) = '' THEN NULL ELSE CONVERT(char(11),GR.SignTime,111) END) AS SignTime02, -- 拜访日期
                                                    (CASE WHEN CONVERT(nvarchar(10),GR.Latitude) = '0' THEN '' ELSE CONVERT(nvarchar(10),GR.Latitude) END) AS Latitude, -- 纬度
                                                    (CASE WHEN CONVERT(nvarchar(10),GR.Antitoneness) = '0' THEN '' ELSE CONVERT(nvarchar(10),GR.Antitoneness) END) AS Antitoneness, -- 经度
                                                    (CASE WHEN CONVERT(nvarchar(10),GR.Latitude2) = '0' THEN '' ELSE CONVERT(nvarchar(10),GR.Latitude2) END) AS Latitude2, -- 纬度
                                                    (CASE WHEN CONVERT(nvarchar(10),GR.Antitoneness2) = '0' THEN '' ELSE CONVERT(nvarchar(10),GR.Antitoneness2) END) AS Antitoneness2, -- 经度
                                                    (CASE WHEN CONVERT(nvarchar(10),GR.Accuracy) = '0' THEN '' ELSE CONVERT(nvarchar(10),GR.Accuracy) END) AS Accuracy, -- 精确度
                                                    '' AS Data229, -- 拓扑
                                                    ('') AS Btype_Code, -- 1代表是新增客户
                                                    (CASE WHEN ISNULL(GR.Data03,'') = '' THEN CONVERT(nvarchar(10),BD.Data13) ELSE GR.Data03 END) AS Data235, -- 管户终端
                                                    BD.Data202 AS Data94, -- 分销商标识    是否为分销商0或空(不是).1(是0，2，3
                                                    ISNULL(GR.Remark,'') AS Remark, -- 备注
                                                    u.userName as orgContent,
                                                     u.userCode  as userCode ,
                                                    (convert(nvarchar(4),gr.SceneImageNum))+'/'+CONVERT(varchar(10),(CASE WHEN WTyp.Num is null THEN 0 WHEN WTyp.Num >= 0 THEN  WTyp.Num END)) AS Data120,
                                                     (SELECT TM.WorkPlaceName FROM WorkPlace AS TM WHERE  TM.BillState=1 AND TM.WorkPlaceCode = BD.TypeName) AS TypeName
                                          ");

            // BusinessUnit joins only when the unit is active and either Properties is 2, or
            // Properties is 1 with ChildType 1, 6 or 4; Properties 1 with ChildType 2 leaves the
            // BD columns NULL. wtyp counts, per BTypeID, active WorkPlanType rows that have an
            // active detail row. The WHERE test on ed.etypename drops rows without a matching
            // active employee.
            sb.Append(@"
	                                              FROM BillPrint GR WITH(NOLOCK)
	                                                LEFT JOIN Employee ED WITH(NOLOCK) ON
	                                                ED.Code = GR.EtypeID
	                                                AND ED.UsedStatus = 1
                                                LEFT JOIN BusinessUnit BD WITH(NOLOCK) ON
	                                                BD.Code = GR.BtypeID
	                                                AND BD.UsedStatus = 1
		                                        AND ((BD.Properties = 2) OR (BD.Properties = 1) AND (BD.ChildType = 1 OR BD.ChildType = 6 OR BD.ChildType = 4)) 
		                                        LEFT JOIN  (select userName, userCode from userInfo where sys_deleted =0 )  u  on u.userCode = GR.etypeid 
                                                LEFT JOIN (select wt.btypeid, count(wt.nub) as num from WorkPlanType as wt
                                                            where wt.state=1 AND wt.NUB in (select wtd.nub from WorkPlanTypeDetail as wtd  where  wtd.state=1)
                                                            group by wt.BTypeID) as wtyp on gr.BtypeID=wtyp.BTypeID  
                                                    WHERE ");
            // The filters are applied inside TempSign, where the aliases BD and GR exist.
            sb.Append(@" ed.etypename in ((SELECT toFullName from subordinate)) ");
            // The newline before ") TempSign" ends any SQL line comment still open at the end of
            // strWhere, so the closing parenthesis is not swallowed.
            sb.Append(" " + strWhere + " \n ) TempSign \n ");
            sb.Append(" ORDER BY orgCount,CreatTime desc \n ");

            // This first query is run only for its size: count gets the total of all filtered
            // rows, and dt is then replaced by the paged result.
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            count = dt.Rows.Count;

            //在查询具体内容
            sb = new StringBuilder();
            // ROW_NUMBER is computed at the level that applies the WHERE on BD, so it numbers only
            // matching rows, from 1 in CreatTime ascending order; the outer select P then cuts out
            // the page.
            sb.Append(@"  SELECT  *  FROM ( ");
            sb.Append(@"  SELECT  BD.*, ROW_NUMBER () OVER (ORDER BY  [CreatTime] ASC) AS  RowNumber  FROM ( ");
            // Columns come from the V_BtypeSign view, except BtypeName, TypeName and Code, which
            // come from BusinessUnit joined on BtypeCode. TypeName and Code are the columns the
            // reused warehouse and BtypeId filters refer to.
            sb.Append(@" SELECT [BTypeID], [BtypeCode],T2.FullName AS BtypeName,
                                               [BtypeXZQH], [LocalPhotoPath],  [EtypeCode],
                                               [EmployeeCode], [EtypeIfInUse], [Data218], [CreatTime], 
			                                   [SignTime],    [SignTime02],  [Latitude],  [Antitoneness],
                                               [Latitude2],   [Antitoneness2],[Accuracy],  [Data229],[Btype_Code], 
                                                [Data235], [Data94], ");
            sb.Append(@" T2.TypeName, T2.Code ");
            sb.Append(@" FROM  [V_BtypeSign] WITH (NOLOCK) LEFT JOIN BusinessUnit AS T2 WITH (NOLOCK) ON  T2.Code=BtypeCode ");
            sb.Append(@" ) AS BD ");
            // The same strWhere is reused here with GR mapped to BD; in this query BD is the
            // derived table, so every column the filters name must exist in the inner select list.
            sb.Append(@"  WHERE 1=1  " + strWhere.Replace("AND GR.", "AND BD.") + @" 
                ) AS P
                WHERE [RowNumber] >= " + (page + 1) + @" 
                AND [RowNumber] <= " + (page + pagesize) + @" 
        ORDER BY [CreatTime] ASC ");
            // dt now holds only the requested page, so the gap calculation below compares
            // neighbours within this page alone.
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];


            //长度计算
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A NULL CreatTime reads as an empty string and the row is skipped; such a row is
                // also never compared with the row after it.
                if (dt.Rows[i]["CreatTime"].ToString() != "")
                {
                    TimeSpan value;
                    // CreatTime and SignTime both come from GR.SignTime in the query, so this
                    // difference is always zero and is written only while Data218 is still empty.
                    value = Convert.ToDateTime(dt.Rows[i]["CreatTime"]).Subtract(Convert.ToDateTime(dt.Rows[i]["SignTime"]));
                    if (dt.Rows[i]["Data218"].ToString() == "")
                    {
                        // TotalMinutes is formatted with two decimals: 90 seconds gives 1.5,
                        // written as "1.50".
                        dt.Rows[i]["Data218"] = double.Parse(value.TotalMinutes.ToString()).ToString("f2");
                    }
                    // The last row has no successor, so it never receives a gap from this step.
                    if (i != dt.Rows.Count - 1)
                    {
                        // A gap is written only between adjacent rows for the same employee at
                        // different units on the same calendar day. Example: row i created at
                        // 09:00 and row i+1 signed at 09:45 give "45.00" in row i+1. Rows are
                        // ordered by CreatTime across all employees, so two visits by one employee
                        // with another employee's row between them get no gap.
                        if (dt.Rows[i]["EtypeCode"].ToString() == dt.Rows[i + 1]["EtypeCode"].ToString() && dt.Rows[i]["BtypeCode"].ToString() != dt.Rows[i + 1]["BtypeCode"].ToString() && Convert.ToDateTime(dt.Rows[i]["SignTime"].ToString()).ToString("yyyy-MM-dd") == Convert.ToDateTime(dt.Rows[i + 1]["SignTime"].ToString()).ToString("yyyy-MM-dd"))
                        {
                            TimeSpan ts1 = Convert.ToDateTime(dt.Rows[i + 1]["SignTime"]).Subtract(Convert.ToDateTime(dt.Rows[i]["CreatTime"]));
                            // The value is written into the next row before the loop reaches it;
                            // that row's own pass then keeps it.
                            dt.Rows[i + 1]["Data218"] = double.Parse(ts1.TotalMinutes.ToString()).ToString("f2");
                        }
                    }
                }
            }

            return dt;
        }

        #endregion

        #region  获取在线用户信息
        /// <summary>
        /// 获取在线用户信息
        /// </summary>
        /// <param name="fullname">全名</param>
        /// <param name="loginname">登录名</param>
        /// <param name="usercode">编码</param>
        /// <param name="DBName">数据库</param>
        /// <returns></returns>
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            // Returns online-user rows with state 1; each non-empty argument adds an exact-match
            // condition, and with all three empty every such row is returned.
            string str = string.Empty;
            if (!string.IsNullOrEmpty(fullname))
            {
                str = str + " and fullname='" + fullname.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(loginname))
            {
                str = str + " and loginname='" + loginname.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(usercode))
            {
                str = str + " and usercode='" + usercode.Replace("'", "''") + "'";
            }
            StringBuilder strSql = new StringBuilder();
            // LoginFailure and ForceIfChange are returned as text labels, with NULL read as 0.
            // LoginFailure 1 and 2 map to the two ban labels and any other value to the normal
            // label; ForceIfChange 1 maps to the changeable label and anything else to the other
            // one.
            strSql.Append(@"select NUB,UserCode,FullName,LoginName,TerminalID,
                                                TerminalIDName,State,ConfirmTime,LoginIP,CASE ISNULL(LoginFailure,0) WHEN 1 THEN '短期封禁' WHEN 2 THEN '长期封禁' ELSE '正常' END AS LoginFailure,FailureTime,CASE ISNULL(ForceIfChange,0) WHEN 1 THEN '可修改' ELSE '不可修改' END AS ForceIfChange ");
            // Each fragment in str starts with " and", so it can follow state = 1 directly.
            strSql.Append(@" from Food_OnLineUser where state =1 " + str);
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除在线用户
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            // Rows are not removed: State is set to 0, which hides them from
            // GetCollectionInfoList. A null nub becomes an empty string, so the update then
            // targets rows whose nub is empty.
            string sql = string.Format(@"update Food_OnLineUser  set  State= 0   where  nub ='{0}'", (nub ?? "").Replace("'", "''"));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        #endregion

        #region 获取客户签到图片张数列表 - 定时计划[菜鸟版]
        /// <summary>
        /// 获取客户签到图片张数列表 - 定时计划[菜鸟版]
        /// </summary>
        /// <param name="starttime">开始时间</param>
        /// <param name="endtime">结束时间</param>
        /// <param name="btypeid">往来单位分类</param>
        /// <param name="ifs">是否按终端设置统计</param>
        /// <param name="chk1">简称不为空</param>
        /// <param name="chk2">统计周期为空</param>
        /// <param name="DBName">账套名称</param>
        /// <returns>数据集</returns>
        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid,
            string ifs, string chk1, string chk2,
            string DBName)
        {

            // Returns one row per customer full name with three columns: fullname, citywork (the
            // summed Data240 of matching active units) and worktime (the number of distinct days
            // with qualifying sign-in records).
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            // strWhere filters the sign-in aggregate and strWhere01 the Data240 sum, both on alias
            // bt, while strWhere02 filters the outer BusinessUnit join on alias src. The time
            // bounds go only into the last two.
            string strWhere = "";
            string strWhere01 = "";
            string strWhere02 = "";
            // With ifs "1" and no btypeid, btypeid becomes "1": sign-ins are limited to BTypeID
            // '1' and the prefix filters use "1%". A btypeid given with ifs "1" adds no equality
            // condition but still drives the prefix filters. Otherwise a btypeid sets TypeName
            // equal to it in all three filters.
            if (ifs == "1")
            {
                if (string.IsNullOrEmpty(btypeid))
                {
                    btypeid = "1";
                    strWhere = " and bt.BTypeID='" + btypeid + "'";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(btypeid))
                {
                    strWhere = " and bt.TypeName='" + btypeid.Replace("'", "''") + "'";
                    strWhere01 = " and bt.TypeName='" + btypeid.Replace("'", "''") + "'";
                    strWhere02 = " and src.TypeName='" + btypeid.Replace("'", "''") + "'";
                }
            }

            // wkbtypeid is btypeid with quotes doubled, or empty when btypeid is empty or null; it
            // is embedded as a literal in several places below.
            string wkbtypeid = "";
            if (btypeid == "")
            {
                wkbtypeid = "";
            }
            else
            {
                wkbtypeid = (btypeid ?? "").Replace("'", "''");
            }


            // starttime and endtime are compared as text against TypeName, inclusive at both ends,
            // once per alias.
            if (!string.IsNullOrEmpty(starttime))
            {
                strWhere01 = strWhere01 + "  and bt.TypeName>='" + starttime.Replace("'", "''") + "'";
                strWhere02 = strWhere02 + "  and src.TypeName>='" + starttime.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endtime))
            {
                strWhere01 = strWhere01 + "  and bt.TypeName<='" + endtime.Replace("'", "''") + "'";
                strWhere02 = strWhere02 + "  and src.TypeName<='" + endtime.Replace("'", "''") + "' ";
            }
            string strifs = string.Empty;
            // chk1 "1" keeps only names whose src unit has a non-blank ShortName, and chk2 "1"
            // only those with a blank CensusCycle. Any other value adds nothing, and a NULL src
            // fails both tests.
            if (chk1 == "1")
            {
                strifs = strifs + " and isnull(src.ShortName,'')!=''  ";
            }
            else
            {
                strifs = strifs + "";
            }
            if (chk2 == "1")
            {
                strifs = strifs + " and isnull(src.CensusCycle,'')=''  ";
            }
            else
            {
                strifs = strifs + "";
            }
            sb.Append(@" 
                                      select tt.FullName as fullname
                                                           ,tt.returncount as citywork
                                                           ,tt.zdsl as worktime ");
            sb.Append(@"
                                             FROM
	                                         ( 
                                               --考核：参与考核数=去除休息日，实际工作日天数*客户家数
	                                                SELECT 
	                                                tttree.FullName as fullname,
	                                                isnull(tttree.zdsl,0) as zdsl,
	                                                isnull(src.returncount,0) as returncount ");
            // zdsl counts distinct dates, since style 102 keeps only the date part: three sign-ins
            // on two days give 2. Only BillPrint rows with BillStates '1' and BTyp '1' count, and
            // the ChildType test in WHERE also drops sign-ins without a matching BusinessUnit.
            sb.Append(@"
	                                                from (
	                                                select 
	                                                 bt.FullName as FullName
	                                                ,Count(distinct Convert(varchar(10),bp.SignTime,102)) as zdsl ");
            sb.Append(@"
	                                                  from BillPrint bp
	                                                  left join BusinessUnit as bt on  bp.BTYpeID=bt.Code ");
            sb.Append(@"
	                                                   where  bp.BillStates = '1' and  bp.BTyp = '1' " + strWhere + @" ");
            sb.Append(@" and  bt.ChildType  in (1,6,4) --转国外类型，6是转海外类型，4是商超类型
	                                                ");
            // Grouping is by FullName, so units sharing a full name are counted together and later
            // joined by that name.
            sb.Append(@" group by bt.FullName) as tttree ");
            // TypeCode is the constant wkbtypeid, so the src.TypeCode join condition below matches
            // every src row and only FullName links the two sides.
            sb.Append(@"
	                                                left join (
	                                                select '" + wkbtypeid + @"' as TypeCode, ");
            // Data240 is summed with blank or NULL counted as 0, over active Properties '2' units
            // whose Data14 is one of the two listed labels.
            sb.Append(@"
	                                                 bt.FullName as FullName
	                                                  ,sum(case  when   isnull(bt.Data240,'')=''  THEN   0  else bt.Data240   end)   returncount
	                                                  from BusinessUnit as bt where  
	                                                  bt.Properties='2' and  bt.UsedStatus='1' ");
            sb.Append(" " + strWhere01);
            // This is a prefix LIKE: wkbtypeid "01" matches TypeName "01" and "0102". With an
            // empty wkbtypeid the pattern is "%", which matches any non-NULL TypeName.
            sb.Append(@" and bt.TypeName like '" + wkbtypeid + @"%' ");
            sb.Append(@" and  bt.ChildType  in (1,6,4) --转国外类型，6是转海外类型，4是商超类型
	                                                  and ( bt.Data14='终端' or  bt.Data14='终端门店') ");
            sb.Append(@"
	                                                GROUP BY  bt.FullName
                                                ) as src on tttree.FullName=src.FullName and src.TypeCode='" + wkbtypeid + @"' ");
            sb.Append(@"
	                                          ) as tt ");
            sb.Append(@" left join (select '" + wkbtypeid + @"' as TypeCode) as tp on 1=1 ");
            // src is joined again by full name, with Properties '2' plus strWhere02; a name with
            // no such unit gets NULL src columns.
            sb.Append(@" left join BusinessUnit as src on src.FullName=tt.fullname and src.Properties='2' " + strWhere02);
            // With an empty wkbtypeid the first test is true and the prefix test is bypassed, so
            // rows with a NULL src stay unless strifs removes them; otherwise src.TypeName must
            // start with wkbtypeid.
            sb.Append(@" where tt.fullname is not null and ('" + wkbtypeid + @"'='' or src.TypeName like '" + wkbtypeid + @"%') " + strifs);

            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }
        #endregion

        #region 新维护菜鸟计划    

        /// <summary>
        /// 新维护菜鸟计划
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="name"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            // Inserts one Food_WorkPlanType row, writing null arguments as empty strings. date
            // fills both BFromDate and Created, WFromID is fixed to 'A001' and BState starts at
            // '0'. SysTime is the web server's local time as yyyy-MM-dd HH:mm:ss, not the database
            // server's time.
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@" insert into Food_WorkPlanType(BillID,WFromID,ETypeID,WFromName,BFromDate,Created,BState,SysTime)
                             values ('" + (billid ?? "").Replace("'", "''") + "','A001','" + (etypeid ?? "").Replace("'", "''") + "','" + (name ?? "").Replace("'", "''") + "','" + (date ?? "").Replace("'", "''") + "','" + (date ?? "").Replace("'", "''") + "','0','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }


        #endregion

    }
}
