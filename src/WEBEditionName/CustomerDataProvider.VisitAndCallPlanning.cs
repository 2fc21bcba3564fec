/*
 * Runs SQL Server reads and writes for area lists, visit statistics, call plans, user lists and
 * rights data. Each method builds its SQL text by concatenation or string.Format and sends it
 * through the helper that SQLDBManger.getDbHelper returns for the given DBName. Text values pass
 * through EscapeSqlText before being placed inside quotes, and the one bracketed identifier, in
 * GetData, goes through QuoteSqlNameOrEmpty. Paged methods set the ref count before running a
 * ROW_NUMBER window query whose bounds come from page and pagesize, so page acts as a row offset.
 * Some lookups also insert rows, so calling them again adds more data.
 */
using System;
using System.Data;
using System.Web;
using DBUtility.DBManager;
using System.Text;


namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 集团关联用户管理
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Brackets a SQL Server identifier and doubles any closing bracket inside it, so "a]b"
        /// becomes "[a]]b]". Null or empty input comes back unchanged rather than as "[]".
        /// </summary>
        private static string QuoteSqlNameOrEmpty(string value)
        {
            // IsNullOrEmpty is checked first, so Replace is never called on null.
            return string.IsNullOrEmpty(value) ? value : "[" + value.Replace("]", "]]") + "]";
        }

        #region 高级区域查询
        /// <summary>
        /// 单区域查询
        /// </summary>
        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            //读取当前排序编号
            int max = 0;
            // The number of BArea rows that already have this c_ltype becomes the base for the
            // next c_ndex. It is a row count, not the largest stored value, so with 3 rows of the
            // type the next index is 4 whatever numbers those rows hold.
            StringBuilder strmax = new StringBuilder();
            strmax.Append("select c_ndex from BArea where c_ltype='" + EscapeSqlText(BtypeLode) + "'");
            DataTable dam = SQLDBManger.getDbHelper(DBName).Query(strmax.ToString()).Tables[0];
            // An empty result leaves max at 0, so the first row of a new type gets c_ndex 1.
            if (dam.Rows.Count > 0)
            {
                max = dam.Rows.Count;
            }

            // Checks whether a row built from strWhere already exists for this type before
            // anything is written.
            StringBuilder strs = new StringBuilder();
            strs.Append("select Nm from BArea where area," + EscapeSqlText(strWhere) + ")fc0 and c_ltype='" + EscapeSqlText(BtypeLode) + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strs.ToString()).Tables[0];
            int val = 0;
            // Inserts only when that lookup returns no rows, so a matching row blocks the insert
            // and val stays 0.
            if (!(dt.Rows.Count > 0))
            {
                max++;
                StringBuilder strl = new StringBuilder();
                // create_date is DateTime.Now formatted with the current culture, and max is
                // written as quoted text, for example '4' when 3 rows of the type existed.
                strl.Append("insert into BArea(area,c_ltype,create_userid,create_date,c_ndex)values('" + EscapeSqlText(strWhere) + "','" + EscapeSqlText(BtypeLode) + "','" + EscapeSqlText(loginid) + "','" + System.DateTime.Now.ToString() + "','" + max + "')");
                // The caller gets whatever ExcueNoQuery reports for the insert, or 0 when no
                // insert ran.
                val = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strl.ToString());
            }
            return val;
        }
        /// <summary>
        /// 区域查询
        /// </summary>
        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            // Copies every area found for the selection into BArea again under the same type, each
            // with the next c_ndex.
            StringBuilder strs = new StringBuilder();
            string area = "";
            // strWhere must not be null, because ToString().Trim() is called on it. The trimmed
            // value "or" selects the bare Area_Upper expression, and any other value except "="
            // becomes an area='...' equality.
            if (strWhere.ToString().Trim() == "or")
            {
                area = "Area_Upper";
            }
            else if (strWhere.ToString().Trim() != "=")
            {
                area = "area='" + EscapeSqlText(strWhere) + "'";
            }
            // The chosen area text goes straight after where and is joined with the c_ltype
            // filter.
            strs.Append("select Nm from BArea where " + area + " and c_ltype='" + EscapeSqlText(BtypeLode) + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strs.ToString()).Tables[0];
            int val = 0;
            // Nothing is inserted when the lookup finds no rows, and val stays 0.
            if (dt.Rows.Count > 0)
            {
                int max = 0;
                StringBuilder strmax = new StringBuilder();
                // The count is taken once before the loop, so rows inserted in the loop do not
                // change the base. max is raised locally instead.
                strmax.Append("select c_ndex from BArea where c_ltype='" + EscapeSqlText(BtypeLode) + "'");
                DataTable dam = SQLDBManger.getDbHelper(DBName).Query(strmax.ToString()).Tables[0];
                if (dam.Rows.Count > 0)
                {
                    max = dam.Rows.Count;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // With 5 rows of the type and 2 matches, the inserts get c_ndex 6 and 7.
                    max++;
                    //插入新查询的数据
                    strmax = new StringBuilder();
                    strmax.Append("insert into BArea(area,c_ltype,create_userid,create_date,c_ndex)values('" + EscapeSqlText(dt.Rows[i][0].ToString()) + "','" + EscapeSqlText(BtypeLode) + "','" + EscapeSqlText(loginid) + "','" + System.DateTime.Now.ToString() + "','" + max + "')");
                    // val is overwritten on every pass, so only the last insert's result is
                    // returned.
                    val = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strmax.ToString());
                }
            }
            return val;
        }
        #endregion

        #region 集团关联客户查询
        /// <summary>
        /// 删除集团客户
        /// </summary>
        public override int DelCusLode(string num, string lodeid, string DBName)
        {
            StringBuilder strl = new StringBuilder();
            // num is matched against both cl_id and ket_id. A row is deleted only when those two
            // columns hold the same value and c_lode equals lodeid. The result is ExcueNoQuery's
            // return value.
            strl.Append("delete srl_LodeBusiness where cl_id='" + EscapeSqlText(num) + "' and c_lode='" + EscapeSqlText(lodeid) + "' and ket_id='" + EscapeSqlText(num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strl.ToString());
        }
        /// <summary>
        /// 拜访汇总统计
        /// </summary>
        /// <param name="page">开始</param>
        /// <param name="pagesize">每页</param>
        /// <param name="userid">工号</param>
        /// <param name="begindate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <param name="DBName">库名</param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public override DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate, string DBName)
        {
            // username collects the aliased filter fragments placed into both queries at {0}.
            // userid_sql collects the same date bounds without the d. alias.
            string username = string.Empty;
            string userid_sql = string.Empty;
            if (!string.IsNullOrEmpty(userid))
            {
                // The user filter is a substring match, so "12" also matches "A120".
                username += string.Format(" and (a.c_userid like'%{0}%')", EscapeSqlText(userid));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                // Dates are compared as the text supplied. A null or empty begindate or enddate
                // adds no bound on that side.
                username += string.Format("  and (d.Visit_Ti >='{0}')", EscapeSqlText(begindate));
                userid_sql += string.Format("  and (Visit_Ti >='{0}')", EscapeSqlText(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                username += string.Format(" and (d.Visit_Ti <='{0}')", EscapeSqlText(enddate));
                userid_sql += string.Format(" and (Visit_Ti <='{0}')", EscapeSqlText(enddate));
            }
            string strBudget = string.Format(@" SELECT distinct(b.USER_CODE) as CallDate, b.Object_code as Callby, original_bill_code as Number, a.VISIT_DATE as You, [Type] as Type,
                                                                b.kehu_nam as CompanyN, b.USER_CODE as phoneNo, c_type as PurName,
                                                                c.EName as UserName, a.c_userid as user_code, a.releasedate as releasedate
                                                                , c.Recording, RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), begin_date, 20)))) as Call,
                                                                RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), begin_date, 20)))) as CallTime,
                                                                RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), a.Last_Tim, 20)))) as releasedate1
                                                    FROM  srl_DT1 as a left join
                                                    SrlEmployee as c on a.c_userid = c.EmployeeId
                                                    left join SrlCompany as b on a.kehu1_id = b.KEY_ID WHERE (1=1) AND a.original_form='1319214193141589' {0}
                                                    ORDER BY Call DESC", username, userid_sql);

            // count is the number of rows the unpaged query returns, so the whole result set is
            // read just to count it.
            count = SQLDBManger.getDbHelper(DBName).Query(strBudget).Tables[0].Rows.Count;
            // The CTE numbers the filtered rows by c_d1_id descending and then joins back on
            // original_bill_code to fetch the display columns for one window. With page 40 and
            // pagesize 20, the window keeps RowNumber values greater than 41 and at most 60, that
            // is 42 through 60.
            string strBudget1 = string.Format(@"
                                            WITH TempTable AS (SELECT row_number() over(order by c_d1_id DESC ) AS RowNumber, original_bill_code as Number1
                                            FROM  srl_DT1 as a left join
                                                SrlEmployee as c on a.c_userid = c.EmployeeId
                                                left join SrlCompany as b on a.kehu1_id = b.KEY_ID WHERE (1=1) AND a.original_form='1319214193141589' {0} ) 
                                                SELECT distinct(b.USER_CODE) as CallDate, b.Object_code as Callby,original_bill_code as Number,a.VISIT_DATE as You,[Type] as Type,
                                                                b.kehu_nam as CompanyN, b.USER_CODE as phoneNo, c_type as PurName,
                                                                c.EName as UserName, a.c_userid as user_code, a.releasedate as releasedate
                                                                , c.Recording, RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), begin_date, 20)))) as Call,
                                                                RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), begin_date, 20)))) as CallTime,
                                                                RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), a.Last_Tim, 20)))) as releasedate1
                                                FROM TempTable TT INNER JOIN SrlDT1 a ON TT.Number1 = a.original_bill_code LEFT JOIN
                                                SrlEmployee as c on a.c_userid = c.EmployeeId
                                                left join SrlCompany as b on a.kehu1_id = b.KEY_ID
                                                WHERE TT.RowNumber > {2} AND TT.RowNumber <= {3}", username, userid_sql, (page + 1), (page + pagesize));
            // Returns the first table of the page query. Its column aliases match those of the
            // count query above.
            return SQLDBManger.getDbHelper(DBName).Query(strBudget1).Tables[0];
        }
        /// <summary>
        /// 拜访明细统计
        /// </summary>
        /// <param name="page">开始</param>
        /// <param name="pagesize">每页</param>
        /// <param name="state">条件查询</param>
        /// <param name="billid">查询条件</param>
        /// <param name="enddate">结束时间</param>
        /// <param name="DBName">库名</param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
        {
            // State "1" filters only by billid, and any other state also bounds begin_date by
            // billdate and enddate. Both branches then run the same steps: seed Visit_Detail if
            // needed, add a config row, add report rows built from the filtered select, read
            // count, and return one page.
            if (state == "1")
            {
                // strdh is not run on its own. It is appended to the insert into
                // muldimentional_table below, where it supplies the inserted rows.
                string strdh = string.Format(@"   SELECT c_userid as 姓名,a.kehu1_id as 客户id,b.Object_code as 编号,begin_date as 开始拜访,[Type] as 类型,
                                                                b.kehu_nam as 客户名称,b.USER_CODE as 联系电话,c_type as 拜访目的,
                                                                c.EName as 用户编号,RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), delay_date, 20)))) as 拜访状态
                                                FROM  srl_DT1 as a left join
                                                SrlEmployee as c on a.c_userid = c.EmployeeId
                                                left join SrlCompany as b on a.kehu1_id = b.KEY_ID WHERE (1=1) AND a.original_bill_code='{0}'
                                            ", EscapeSqlText(billid));
                StringBuilder strs3 = new StringBuilder();
                strs3.Append("SELECT  top(1)sqlstr from dbo.Visit_Detail ");
                // sqltoname reads column 0 of the query result. When it returns an empty string,
                // the next block stores the fixed sqlstr row, so that row is written only while no
                // value is found.
                string sqlstr = SQLDBManger.getDbHelper(DBName).sqltoname(strs3.ToString(), 0);
                if (sqlstr == "")
                {
                    strs3 = new StringBuilder();
                    strs3.Append(@"insert into dbo.Visit_Detail ([sqlstr]) values 
					                                ('/sales_model/ Business_Qu.jsp?YF_pageblockPARAMETER=6109127999b8985f!398&YF_pageblockPARAMETER_8109149445b8a19a!2403=Activity_Call.c_bill_code,'
                                                    +'/sales_model/Business_Black.jsp?YF_pageblockPARAMETER=531516bcb99f71f1!313&YF_pageblockPARAMETER_7709159761b933c8!1245&svalue=' + b.c_userid+'&browser=visit_Detail.jsp?YF_pageblockPARAMETER=-6809129314b8997e!313&YF_pageblockPARAMETER_-3609158629b8d499!1245&svalue=' + b.c_userid+'&checkfield=accname&fd_ena=false&querytable=Srl_TdBranch&fd=nmaccname&redir=1',
                                                    +'/sales_model/loginUser_email.jsp?YF_pageblockPARAMETER=-6109143623b96570!135&YF_pageblockPARAMETER_-1209148607b92e69!62189&msg=1',
                                                    +'visited_status_Color(2)',
                                                    +'visited_status_Color(1)',
                                                    +'/sales_model/loginUser_email.jsp?YF_pageblockPARAMETER=1507158759b8e22b!4153&YF_pageblockPARAMETER_8909116196b8c99a!2161412&msg=1')");
                    // Runs the fixed seed insert through ExecuteSql. Its result is kept in val but
                    // does not change what the method returns.
                    int val = SQLDBManger.getDbHelper(DBName).ExecuteSql(strs3.ToString());
                }
                strs3 = new StringBuilder();
                // Runs on every call with no existence check, so each call adds another
                // MulDimenTional_TabConfig row with the same fixed values and the current
                // getdate() time.
                strs3.Append("INSERT INTO [dbo].[MulDimenTional_TabConfig]");
                strs3.Append("([MainTain_PersoN],[CodeID],[Lang],[RepName],[RepType],[Color1_Value1]");
                strs3.Append(",[Color1_Value2],[Color1_Value3],[Color1_Value4],[Color1_Value5],[Color2_Value1]");
                strs3.Append(",[Color2_Value2],[Color2_Value3],[Color2_Value4],[Color2_Value5],[RepPredict]");
                strs3.Append(",[CanUpd],[IsProjectSpecific],[MaintainDate],[LastUpdDate],[Brief],[Category],[RelPath]");
                strs3.Append(",[LockUser],[LockDate],[LockState],[IsSync])");
                strs3.Append(" VALUES");
                strs3.Append("('XYY0000056','点到类型统计','zh-CN','点到类型统计','DB'");
                strs3.Append(",'70,201,70','0,204,255','30,144,255','0,0,255','0,0,128'");
                strs3.Append(",'202,0,0','255,0,0','255,48,48','255,130,71','127,0,0'");
                strs3.Append(",'','','',getdate(),getdate()");
                strs3.Append(",'','ADC0000314','Dashboard'");
                strs3.Append(",'','','','')");
                int rowConfig = SQLDBManger.getDbHelper(DBName).ExecuteSql(strs3.ToString());
                StringBuilder strs5 = new StringBuilder();
                // The column list is followed directly by the strdh select, making this an INSERT
                // ... SELECT of the visit rows for billid.
                strs5.Append(string.Format(@"insert into muldimentional_table(business_sql_new,create_date,create_userid,[做统计列],[是否显示],[报表顺序号],[计算方式],[计算方式临时]		
										,[同比列偏移量]		,[点击数循环],[默认为报表筛选项],[诊所级次]		,[Color范围1]		,[显示列去除重复]		,[Color范围2]		,[下载]		,[不排序])" + strdh));
                int rowAffetedRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strs5.ToString());
                StringBuilder strs4 = new StringBuilder();
                string strcount = "select conate_date from dbo.muldimentional_table";
                // count comes from the first cell of a muldimentional_table query, cast to int,
                // and not from the page query below.
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strcount);
                // The page query numbers srl_DT1 rows by delay_date descending and keeps those
                // whose c_userid appears in Visit_Detail.userids. Its text takes no billid or
                // date, so those values only shape the rows inserted above. For example, page 0
                // with pagesize 10 keeps RowNumber 2 through 10.
                strs4.Append(string.Format(@"WITH TempTable AS (SELECT row_number() over(order by a.delay_date DESC ) AS RowNumber,
                                            c_userid,a.kehu1_id,b.Object_code,begin_date,[Type],b.kehu_nam,b.USER_CODE,c_type,
                                                            c.EName ,a.c_userid as user_code,RTRIM(LTRIM(CONVERT(VARCHAR(10), delay_date, 20))) as delay_date
                                            from srl_DT1 as a left join 
                                            SrlEmployee as c on a.c_userid=c.EmployeeId
                                            left join SrlCompany as b on a.kehu1_id=b.KEY_ID WHERE (1=1))
select userids as 姓名,TT.kehu1_id as 客户id,Object_code as 编号,TT.begin_date as 开始拜访,TT.[Type] as 类型,kehu_nam as 客户名称,USER_CODE as 联系电话,c_type as 拜访目的,
                                                  Username as 用户编号 ,delay_date as 拜访状态 from   TempTable TT
                                             INNER JOIN Visit_Detail a on TT.c_userid=a.userids 
                                             WHERE TT.RowNumber > {0} AND TT.RowNumber <= {1}", page + 1, page + pagesize));
                DataTable client = SQLDBManger.getDbHelper(DBName).Query(strs4.ToString()).Tables[0];
                return client;
            }
            else
            {
                // Same select as the state "1" branch, except begin_date is bounded inclusively by
                // billdate and enddate, which are written as N'' literals and compared as text.
                string strdh = string.Format(@"   SELECT c_userid as 姓名,a.kehu1_id as 客户id,b.Object_code as 编号,begin_date as 开始拜访,[Type] as 类型,
                                                                b.kehu_nam as 客户名称,b.USER_CODE as 联系电话,c_type as 拜访目的,
                                                                c.EName as 用户编号,RTRIM(LTRIM(RTRIM(CONVERT(VARCHAR(10), delay_date, 20)))) as 拜访状态	
                                            from srl_DT1 as a left join 
                                            SrlEmployee as c on a.c_userid=c.EmployeeId
                                            left join SrlCompany as b on a.kehu1_id=b.KEY_ID where (1=1) AND a.original_bill_code='{0}' and begin_date>=N'{1}' 
                                            and begin_date<=N'{2}'
                                            ", EscapeSqlText(billid), EscapeSqlText(billdate), EscapeSqlText(enddate));
                // From here the steps repeat the state "1" branch word for word and only strdh
                // differs, so a change to one branch normally needs the same change in the other.
                StringBuilder strs3 = new StringBuilder();
                strs3.Append("SELECT  top(1)sqlstr from dbo.Visit_Detail ");
                string sqlstr = SQLDBManger.getDbHelper(DBName).sqltoname(strs3.ToString(), 0);
                if (sqlstr == "")
                {
                    strs3 = new StringBuilder();
                    strs3.Append(@"insert into dbo.Visit_Detail ([sqlstr]) values 
					                                ('/sales_model/ Business_Qu.jsp?YF_pageblockPARAMETER=6109127999b8985f!398&YF_pageblockPARAMETER_8109149445b8a19a!2403=Activity_Call.c_bill_code,'
                                                    +'/sales_model/Business_Black.jsp?YF_pageblockPARAMETER=531516bcb99f71f1!313&YF_pageblockPARAMETER_7709159761b933c8!1245&svalue=' + b.c_userid+'&browser=visit_Detail.jsp?YF_pageblockPARAMETER=-6809129314b8997e!313&YF_pageblockPARAMETER_-3609158629b8d499!1245&svalue=' + b.c_userid+'&checkfield=accname&fd_ena=false&querytable=Srl_TdBranch&fd=nmaccname&redir=1',
                                                    +'/sales_model/loginUser_email.jsp?YF_pageblockPARAMETER=-6109143623b96570!135&YF_pageblockPARAMETER_-1209148607b92e69!62189&msg=1',
                                                    +'visited_status_Color(2)',
                                                    +'visited_status_Color(1)',
                                                    +'/sales_model/loginUser_email.jsp?YF_pageblockPARAMETER=1507158759b8e22b!4153&YF_pageblockPARAMETER_8909116196b8c99a!2161412&msg=1')");
                    int val = SQLDBManger.getDbHelper(DBName).ExecuteSql(strs3.ToString());
                }
                strs3 = new StringBuilder();
                strs3.Append("INSERT INTO [dbo].[MulDimenTional_TabConfig]");
                strs3.Append("([MainTain_PersoN],[CodeID],[Lang],[RepName],[RepType],[Color1_Value1]");
                strs3.Append(",[Color1_Value2],[Color1_Value3],[Color1_Value4],[Color1_Value5],[Color2_Value1]");
                strs3.Append(",[Color2_Value2],[Color2_Value3],[Color2_Value4],[Color2_Value5],[RepPredict]");
                strs3.Append(",[CanUpd],[IsProjectSpecific],[MaintainDate],[LastUpdDate],[Brief],[Category],[RelPath]");
                strs3.Append(",[LockUser],[LockDate],[LockState],[IsSync])");
                strs3.Append(" VALUES");
                strs3.Append("('XYY0000056','点到类型统计','zh-CN','点到类型统计','DB'");
                strs3.Append(",'70,201,70','0,204,255','30,144,255','0,0,255','0,0,128'");
                strs3.Append(",'202,0,0','255,0,0','255,48,48','255,130,71','127,0,0'");
                strs3.Append(",'','','',getdate(),getdate()");
                strs3.Append(",'','ADC0000314','Dashboard'");
                strs3.Append(",'','','','')");
                // As in the other branch, this adds one more config row per call.
                int rowConfig = SQLDBManger.getDbHelper(DBName).ExecuteSql(strs3.ToString());
                StringBuilder strs5 = new StringBuilder();
                strs5.Append(string.Format(@"insert into muldimentional_table(business_sql_new,create_date,create_userid,[做统计列],[是否显示],[报表顺序号],[计算方式],[计算方式临时]		
										,[同比列偏移量]		,[点击数循环],[默认为报表筛选项],[诊所级次]		,[Color范围1]		,[显示列去除重复]		,[Color范围2]		,[下载]		,[不排序])" + strdh));
                int rowAffetedRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strs5.ToString());
                StringBuilder strs4 = new StringBuilder();
                string strcount = "select conate_date from dbo.muldimentional_table";
                // count is read the same way as in the state "1" branch, after the inserts have
                // run.
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strcount);
                strs4.Append(string.Format(@"WITH TempTable AS (SELECT row_number() over(order by a.delay_date DESC ) AS RowNumber,
                                            c_userid,a.kehu1_id,b.Object_code,begin_date,[Type],b.kehu_nam,b.USER_CODE,c_type,
                                                            c.EName ,a.c_userid as user_code,RTRIM(LTRIM(CONVERT(VARCHAR(10), delay_date, 20))) as delay_date
                                            from srl_DT1 as a left join 
                                            SrlEmployee as c on a.c_userid=c.EmployeeId
                                            left join SrlCompany as b on a.kehu1_id=b.KEY_ID WHERE (1=1))
select userids as 姓名,TT.kehu1_id as 客户id,Object_code as 编号,TT.begin_date as 开始拜访,TT.[Type] as 类型,kehu_nam as 客户名称,USER_CODE as 联系电话,c_type as 拜访目的,
                                                  Username as 用户编号 ,delay_date as 拜访状态 from   TempTable TT
                                             INNER JOIN Visit_Detail a on TT.c_userid=a.userids 
                                             WHERE TT.RowNumber > {0} AND TT.RowNumber <= {1}", page + 1, page + pagesize));
                DataTable client = SQLDBManger.getDbHelper(DBName).Query(strs4.ToString()).Tables[0];
                return client;
            }
        }
        #endregion

        #region 定约计划
        /// <summary>
        /// 保存区域计划
        /// </summary>
        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            // area stays empty when no Srl_sales_User row has this user_code, and the insert still
            // runs with that empty value.
            string area = string.Empty;
            StringBuilder strSele = new StringBuilder();
            strSele.Append("select * from Srl_sales_User where user_code='" + EscapeSqlText(etypeid) + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSele.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row's userid is used when several share the user_code.
                area = dt.Rows[0]["userid"].ToString();
            }
            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // text it cannot read. The parsed values only feed the day count, and the raw strings
            // are what gets stored.
            DateTime datby = System.Convert.ToDateTime(strdate); //开始时间
            DateTime datey = System.Convert.ToDateTime(enddate);//结束时间
            // The span counts both ends. A start and end two days apart give 3, the same day gives
            // 1, and an end before the start gives 0 or less.
            int days = datey.Subtract(datby).Days + 1;
            int val = 0;
            StringBuilder strsa = new StringBuilder();
            strsa.Append("insert into SrlDT1(c_userid,familyid,user_nam,BeginDate,EndDate,TotalDays,CreaTeId,original_new_id)values('" + EscapeSqlText(etypeid) + "','" + EscapeSqlText(area) + "','" + EscapeSqlText(strdate) + "','" + EscapeSqlText(enddate) + "','" + days + "','" + EscapeSqlText(LoginId) + "','" + EscapeSqlText(billid) + "')");
            // The caller gets what ExcueNoQuery reports for this single insert.
            val = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsa.ToString());
            return val;
        }
        #endregion

        #region 二网申请查询
        /// <summary>
        /// Type "2" places ",nm" right after the user_code filter in both queries, and any other
        /// type adds nothing there.
        /// </summary>
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
            string nm = string.Empty;
            if (type == "2")
            {
                nm = ",nm";
            }
            // count is taken from the first cell of this query. The query covers at most 100 rows,
            // numbered by create_date descending, and leaves out status100 3 and blank user_code.
            string strs = string.Format(@"select FD from (select top 100 row_number() over(order by create_date DESC)  FD from Srl_sales_User where status100<>3 and user_code<>''{0}) TT", nm);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strs);
            StringBuilder strss = new StringBuilder();
            // BETWEEN is inclusive, so page 0 with pagesize 20 returns RowNumber 1 through 20, and
            // page 20 returns 21 through 40.
            strss.Append(string.Format(
              @"WITH TempTable AS (SELECT row_number() over(order by create_date DESC ) AS RowNumber,user_code,userid,nm,
			  rtrim(ltrim(convert(varchar(10),DepDate,120))) as DepDate,
              rtrim(ltrim(convert(varchar(10),release,120))) as release from Srl_sales_User where status100<>3 and user_code<>'' {0}) 
              select user_code as 工号,userid as 姓名,DepDate as 出生年月,release as 人员状态 from TempTable WHERE rownumber BETWEEN {1} AND {2}", nm, (page + 1), (page + pagesize)));
            // Returns the page with Chinese column captions for code, name, date and status.
            return SQLDBManger.getDbHelper(DBName).Query(strss.ToString()).Tables[0];
        }
        /// <summary>
        /// 排除权限的用户
        /// </summary>
        public override DataTable GetNotInRights(string loginid, string DBName)
        {
            // Lists Sys_Auth rows whose POSI_CODE equals loginid and whose end_date is null. The
            // left join keeps an auth row even without a matching Sys_user, leaving its user
            // columns null.
            string sql = string.Format("SELECT b.user_code as 登录员工号,b.usernm as 名称,a.UID as 工号 FROM Sys_Auth a left join  Sys_user  b on a.UID=b.user_code WHERE a.POSI_CODE='{0}' AND a.POSI_CODE IS NOT NULL AND a.end_date IS NULL", EscapeSqlText(loginid));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion

        #region 权限明细
        public override DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            // loginid is bracket-quoted and used both as the ORDER BY expression and as the alias
            // of the derived table. count is the first cell of the result, which is a row number
            // plus one.
            string sql = string.Format("SELECT (RiR+1) FROM  (SELECT row_number() over(order by {0}) AS RiR FROM  dbo.basetable1 ){0}", QuoteSqlNameOrEmpty(loginid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            StringBuilder strs11 = new StringBuilder();
            // Returns at most 100 bq_column_default rows with a non-empty initbr and a src_tabid
            // not starting with 8. There is no ORDER BY, so which 100 come back is up to the
            // server.
            strs11.Append(string.Format(@"select top 100 laiyuan,codenm,user_code,man_date,mandatory from bq_column_default where  isnull(initbr,'')<>'' and src_tabid not like '8%'", loginid, page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strs11.ToString()).Tables[0];
        }
        /// <summary>
        /// 修改权限明细
        /// </summary>
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // sqlstr is executed exactly as passed in, so the caller supplies the complete
            // statement. The result is what ExcueNoQuery returns.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }
        #endregion

        #region 角色权限
        /// <summary>
        /// 删除角色权限
        /// </summary>
        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            StringBuilder strl = new StringBuilder();
            // Deletes only rows where nm equals rightid and rights equals num, so the argument
            // order matters: num is matched against rights, not nm.
            strl.Append("delete Sys_RightsData where nm='" + EscapeSqlText(rightid) + "' and rights='" + EscapeSqlText(num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strl.ToString());
        }
        #endregion
    }
}
