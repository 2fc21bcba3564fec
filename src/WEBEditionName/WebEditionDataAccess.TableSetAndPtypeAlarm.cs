/*
 * Implements overrides of BaseWEBEditionName by building SQL text and running it through
 * SQLDBManger.getDbHelper(key). Queries return the helper's first result table, Tables[0], and
 * writes return the helper's affected-row count or a bool derived from it. Caller strings that go
 * into quoted literals are passed through SqlEscape first, while the sort values in TabSetMove are
 * converted to integers instead. The DBName argument picks the helper, except in Updatep, which
 * always uses the key "DBS1". The database-backed members cover report display settings, holiday
 * records, per-customer stock alarm lists and alarm person settings, and none of them keeps state
 * between calls.
 */
#region 使用命名空间

using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using System.Data.SqlClient;

#endregion

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 64位存储过程版
    ///     考勤相关查询
    ///         仓库权限查询
    ///     仓储条形码相关查询
    /// </summary>
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// 设置单号显示值
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uniqueid"></param>
        /// <param name="pcid"></param>
        /// <param name="Cusercode"></param>
        /// <param name="Company"></param>
        /// <param name="Sheng"></param>
        /// <param name="Shi"></param>
        /// <param name="Person"></param>
        /// <param name="Tel"></param>
        /// <param name="Usercount"></param>
        /// <param name="PayFor"></param>
        /// <param name="banben"></param>
        /// <param name="virualname"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool Updatep(string type, string uniqueid, string pcid,string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, 
            string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            //按虚拟名称组装查询条件
            string virualadd = "";
            // A null or empty virtual name matches rows whose virualname is NULL or empty, so
            // entries without a virtual name form their own group.
            if (!string.IsNullOrEmpty(virualname))
            {
                // A non-empty name must match exactly, so the same uniqueid can exist once per
                // virtual name.
                virualadd = " AND virualname = '" + SqlEscape(virualname) + "'";
            }
            else
            {
                // ISNULL folds NULL into '', so rows stored with either value count as having no
                // virtual name.
                virualadd = " AND ISNULL(virualname,'') = ''";
            }

            //组装sql
            StringBuilder str = new StringBuilder();
            // Starts false and stays false unless the count shows an existing row or the insert
            // reports at least one affected row.
            bool isUpdate = false; //是否更新

            //先查询是否存在类型存在
            string sqlone = @"SELECT COUNT(1) FROM dbo.pctype WHERE uniqueid = '" + SqlEscape(uniqueid) +
                              @"'" + virualadd;
            // The fixed helper key "DBS1" is used for both this lookup and the insert, and the
            // DbName parameter is never read.
            DataTable dt = SQLDBManger.getDbHelper("DBS1").Query(sqlone).Tables[0];
            // COUNT(1) yields one row, so this branch is the normal path, and the method returns
            // false only if the helper hands back an empty table.
            if (dt.Rows.Count > 0)
            {
                // The count arrives as an object, so it is turned into text and parsed. A value
                // above zero means a row with this uniqueid already exists in the group.
                if (Int32.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    // An existing row counts as success, and no statement is run for it, so none
                    // of the other arguments are written.
                    isUpdate = true;
                }
                else
                {
                    // Builds one INSERT carrying all thirteen columns. virualname is stored as
                    // passed, so a later lookup with the same name finds this row.
                    str.Append("insert into pctype(type,uniqueid,pcid,Cusercode,Company,Sheng,Shi,Person,Tel,Usercount,PayFor,banben,virualname) values('" + SqlEscape(type) + "','" + SqlEscape(uniqueid) + "','" + SqlEscape(pcid) + "','" + SqlEscape(Cusercode) + "','" + SqlEscape(Company) + "','" + SqlEscape(Sheng) + "','" + SqlEscape(Shi) + "','" + SqlEscape(Person) + "','" + SqlEscape(Tel) + "','" + SqlEscape(Usercount) + "','" + SqlEscape(PayFor) + "','" + SqlEscape(banben) + "','" + SqlEscape(virualname) + "') ");
                    // The result is true only when the helper reports a positive affected-row
                    // count for the insert.
                    isUpdate = (SQLDBManger.getDbHelper("DBS1").ExecuteSql(str.ToString()) > 0);
                }
            }
            // Returns true when the row already existed or was just inserted. Returns false when
            // the insert affected no rows or the count query returned no row.
            return isUpdate;
        }
        /// <summary>
        /// 获取客户
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid, string DBName)
        {
            // Returns a new table with no columns and no rows whatever the arguments, so callers
            // always see an empty customer list.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 获取客户的附加表数据 返回列
        /// </summary>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            // No database access; the returned table has no columns, so callers reading column
            // names get none.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 获取客户的数据条数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            // Always reports zero customers, which matches the empty table returned by
            // GetCustomer.
            return 0;
        }
        /// <summary>
        /// 获取供应商
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            // Returns an empty, column-less table regardless of paging arguments or parid.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 获取供应商
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            // Always returns zero, consistent with the empty table from GetCustomerBack.
            return 0;
        }
        /// <summary>
        /// 获取种类
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetIndustryType(string DBName)
        {
            // Returns an empty table; DBName is not read.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 删除行业类型
        /// </summary>
        /// <param name="Nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelTrade(int Nub, string DBName)
        {
            // Reports success without deleting anything; Nub and DBName are not read.
            return true;
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="tradeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddTrade(string tradeName, string DBName)
        {
            // Reports success without inserting anything, so callers cannot tell whether tradeName
            // was stored.
            return true;
        }
        /// <summary>
        /// 客户考勤
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // Returns an empty table and leaves the ref count unchanged, so the caller keeps
            // whatever value it passed in.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 获取考勤表数据
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            // Returns an empty, column-less table, so an export built from it has no rows.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusName(string DBName)
        {
            // Returns an empty table without querying DBName.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 考勤记录查询
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // Returns an empty table and does not assign count.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 考勤记录查询
        /// </summary>
        /// <param name="begindate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <param name="btypeid">供应商id</param>
        /// <param name="loginid">登陆人id</param>
        /// <param name="pageSize">行数</param>
        /// <param name="page">页码</param>
        /// <param name="count">条数</param>
        /// <param name="DBName">当前数据库标识</param>
        /// <returns></returns>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            // Returns an empty table. count keeps the caller's value, and none of the date or id
            // filters are read.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// Returns the caller's dtTitle table itself, unchanged. contion and DBName are not read.
        /// </summary>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            return dtTitle;
        }
        /// <summary>
        /// 获取excel导出数据
        /// </summary>
        /// <param name="begindate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <param name="btypeid">供应商</param>
        /// <param name="loginid">登录人员id</param>
        /// <param name="DBName">当前使用数据库</param>
        /// <returns></returns>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            // Returns an empty table whatever the date range or ids.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 考勤详情
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            // Returns an empty table; billnumberid and the paging values are not read, and count
            // is not set.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 单据列表
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="loginid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pIndex"></param>
        /// <param name="recordCount"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            // Returns an empty table; recordCount keeps its incoming value.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 打印报表设置
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetTableSet(string DBName)
        {
            // Lists settings that are not hidden, ordered by typeName. Rows whose IsHide is NULL
            // are also left out, because a comparison with NULL is not true in SQL.
            string sql = "SELECT * FROM dbo.staticsetting WHERE dbo.staticsetting.IsHide <> '0' ORDER BY typeName";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 报表设置列表
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetTableSetAll(string DbName)
        {
            // Returns every settings row, hidden or not, in sort order, which is the order
            // TabSetMove changes.
            string sql = "SELECT * FROM dbo.staticsetting ORDER BY sort ASC";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 重新排序值
        /// </summary>
        /// <param name="Num"></param>
        /// <param name="Sort"></param>
        /// <param name="Numon"></param>
        /// <param name="Sorton"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            // All four values are required; if any is null or empty, nothing is run and false is
            // returned.
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                // Gives row Num the sort value Sort minus one. Example: with Sort "5" and Sorton
                // "4", row Num gets 4 and row Numon gets 5, so two neighbours swap places. A
                // non-numeric Sort or Sorton makes Convert.ToInt32 throw before any SQL is sent.
                string sql = string.Format("UPDATE staticsetting SET sort='{0}' WHERE num='{1}';", Convert.ToInt32(Sort) - 1, SqlEscape(Num));
                // Gives row Numon the sort value Sorton plus one. Both UPDATEs are sent in a
                // single batch, separated by semicolons.
                sql += string.Format("UPDATE staticsetting SET sort='{0}' WHERE num='{1}';", Convert.ToInt32(Sorton) + 1, SqlEscape(Numon));

                // True requires a reported count above one, so a batch where only one of the two
                // nums matched a row returns false.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 1;
            }
            else
            {
                // Missing input is reported as a failed move rather than an exception.
                return false;
            }
        }
        /// <summary>
        /// 状态修改
        /// </summary>
        /// <param name="isHide"></param>
        /// <param name="BillName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // Matches on valueStr, not on num, so every settings row sharing that value gets the
            // new IsHide. That value controls whether GetTableSet lists the row.
            string sql = string.Format("UPDATE dbo.staticsetting SET IsHide='{0}' WHERE valueStr = '{1}'", SqlEscape(isHide), SqlEscape(BillName));
            // False when no row has that valueStr.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 获取报表数据
        /// </summary>
        /// <param name="Billid"></param>
        /// <param name="typeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            // Without a typeName, every row for the bill is returned.
            string afilter = string.Empty;
            if (!string.IsNullOrEmpty(typeName))
            {
                // When given, typeName narrows the rows to one report type of the bill.
                afilter = " AND v.typeName = '" + SqlEscape(typeName) + "'";
            }
            // Reads from the view v_staticsetting rather than the table, ordered by ShowNameStr.
            string sql = "SELECT * FROM dbo.v_staticsetting v WHERE v.BillID = '" + SqlEscape(Billid) + "'" + afilter + " ORDER BY v.ShowNameStr";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// Upserts one holiday record keyed by date and type. The result is whatever count the
        /// helper reports for the whole batch.
        /// </summary>
        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // First tries to refresh time2 with the database server's clock on an existing record
            // for this date and type.
            string sqlupd = "UPDATE dbo.Kaoqinjilu SET time2 = GETDATE() WHERE Kaoqindate = '" + SqlEscape(KaoqinDate) + "' AND isUpdate='" + SqlEscape(type) + "'";
            // @@ROWCOUNT refers to the UPDATE just before it, so the INSERT runs only when no
            // record matched. The inserted time2 comes from the application's clock, formatted as
            // yyyy-MM-dd HH:mm:ss.
            sqlupd = sqlupd + " IF @@ROWCOUNT = 0 INSERT dbo.Kaoqinjilu(Kaoqindate,isUpdate,time2) SELECT '" + SqlEscape(KaoqinDate) + "','" + SqlEscape(type) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "';";
            // Both statements travel in a single batch, so the existence check and the insert are
            // not separate round trips.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlupd);
        }
        /// <summary>
        /// aType is not read; the filter is always isUpdate = '0'.
        /// </summary>
        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // Highest num first, so the newest records come at the top.
            string sql = "SELECT * FROM dbo.Kaoqinjilu kjl WHERE kjl.isUpdate = '0' ORDER BY kjl.num DESC";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// Deletes a single record by num. The returned count is zero when the num does not exist.
        /// </summary>
        public override int DelHolidayData(string num, string DBName)
        {
            // num is compared as a quoted literal.
            string sqlupd = "DELETE FROM dbo.Kaoqinjilu WHERE num = '" + SqlEscape(num) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlupd);
        }
        /// <summary>
        /// 获取库存数据
        /// </summary>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="cusid">供应商Id</param>
        /// <param name="empid">人员Id</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="page">页码</param>
        /// <param name="count">条数</param>
        /// <param name="DBName">当前使用数据库</param>
        /// <returns></returns>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            // Returns an empty table; count is not assigned and none of the filters are read.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 根据typeId获取商品类型名称
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Yields a one-column table of Pname; the table is empty when no ptype row has that
            // num.
            string sql = "SELECT Pname FROM dbo.ptype WHERE dbo.ptype.num = '" + SqlEscape(typeId) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 删除库存警报值
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // Removes only rows with a NULL typeNub; rows where typeNub is an empty string stay.
            string sql = "DELETE FROM dbo.t_cap_ptypeNub WHERE typeNub IS NULL";
            // True when at least one row was removed, and false when there was nothing to delete.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 得到专属库存警报设置
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="ptypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            // Looks for an existing header row for this btypeid, to reuse its numon as the key for
            // the rows inserted below.
            string str = "SELECT numon FROM  t_cap_ptypeNub where btypeid ='" + SqlEscape(btypeid) + "'";
            DataTable d0 = SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            string sqlnub = string.Empty;
            // When several rows match, only the first row's numon is used.
            if (d0.Rows.Count > 0)
            {
                // sqlnub holds the numon that later inserts write into t_cap_ptypeNub.
                sqlnub = d0.Rows[0]["numon"].ToString();
            }
            else
            {
                // With no header yet, a new id comes from GenerateId, and a header row is created
                // with btypeid and the current database time.
                sqlnub = GenerateId();
                str = @"insert into t_cap_ptypeNub(numon,btypeid,Fdate) values('" + SqlEscape(sqlnub) + "','" + SqlEscape(btypeid) + "',getdate())";
                // The insert's result is not checked; the method carries on with the generated id
                // either way.
                int iok = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);
            }
            // Filter for the final ptypeNub query, applied in both branches below.
            string sql = "";
            // An empty btypeid leaves the filter blank, so the final query returns every ptypeNub
            // row.
            if (!string.IsNullOrEmpty(btypeid))
            {
                // The filter compares ptypeNub.numon with btypeid itself, not with the sqlnub
                // value chosen above.
                sql = " WHERE numon = '" + SqlEscape(btypeid) + "' ";
            }

            string strOldNo = string.Empty;
            string sql1 = string.Empty;
            DataTable temptab = new DataTable();
            // Without a ptypeid list, nothing is added and the current list is returned straight
            // away.
            if (string.IsNullOrEmpty(ptypeid))
            {
                // Left join keeps ptypeNub rows with no matching ptype, in which case Pname comes
                // back NULL. IsDispatch is always the constant 0.
                sql1 = string.Format(@"SELECT numone AS nums,Billnbr,ptype.Pname,typeNub,ptypeNub.num,0 AS IsDispatch FROM ptypeNub left join ptype on ptypeNub.numone = ptype.num{0}", sql);
                temptab = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
                return temptab;
            }
            else
            {
                //在物资级别中查询并显示处理
                string[] Ptypes = ptypeid.Split(';');
                // ptypeid is a ';'-separated list of segments, and each segment's text before its
                // first comma is taken as an id.
                for (int i = 0; i < Ptypes.Length; i++)
                {
                    // Each segment must contain a comma. IndexOf gives -1 otherwise, and Substring
                    // then throws, which includes the empty segment left by a trailing ';'.
                    string bm = Ptypes[i].Substring(0, Ptypes[i].IndexOf(','));
                    // An empty id, as in a segment like ",x", becomes select 0 so the union still
                    // has one row for it.
                    if (string.IsNullOrEmpty(bm))
                    {
                        // The first part gets no " union " prefix, and later parts do, so the text
                        // stays a valid chain of selects.
                        strOldNo = strOldNo + (i == 0 ? "" : " union ") + @"  ( select " + "0" + "  " + ")";
                    }
                    else
                    {
                        // Example: "A1,x;B2,y" produces ( select 'A1' ) union ( select 'B2' ),
                        // which becomes the derived table g(x7) in the next query.
                        if (i == 0)
                        {
                            strOldNo = strOldNo + @"  ( select '" + SqlEscape(bm) + "'  " + ")";
                        }
                        else
                        {
                            strOldNo = strOldNo + @" union  ( select  '" + SqlEscape(bm) + "'  " + ")";
                        }
                    }
                }
                // Collects candidate nums from four sources: ptype rows with three fixed uniqueid
                // values, t_cap_ptypeNub rows whose numon equals btypeid, and the ids parsed
                // above. UNION drops duplicates, and the inner join keeps only nums that exist in
                // ptype. Only nums is read from the result.
                string sqlsel = string.Format(@"SELECT b.nums FROM
                                                       (SELECT  
                                                               a.nums,
                                                               a.lev,
                                                               ROW_NUMBER() over(order by a.lev desc) plevel
                                                        from 
                                                               (  select  x7 nums,0   lev   
                                                                  from(
                                                                     select  t16.num as x7      from ptype t16 where t16.uniqueid=',,1,1'                                                                                
                                                                       union  
                                                                     select  t17.num as x7      from  ptype   t17 where t17.uniqueid=',,1,0'                                                         
                                                                       union              
                                                                     select  t18.num as x7      from  ptype   t18 where t18.uniqueid=',,0,0'                                                      
                                                                      union                     
                                                                     select  t1.num as x7      from t_cap_ptypeNub t1 inner join ptype t99 on t1.numon =t99.num   where t1.numon='{1}' 
                                                                  )v7                  
                                                                  union select x7, 0 from ({0}) g(x7)
                                                                 )  a    inner join dbo.ptype c on a.nums=c.num                                 
                                                        ) b", strOldNo, SqlEscape(btypeid));
                // Each row of dtLevel is one distinct num to be linked to sqlnub.
                DataTable dtLevel = SQLDBManger.getDbHelper(DBName).Query(sqlsel).Tables[0];
                // When no candidates are found, nothing is inserted and only the final query runs.
                if (dtLevel.Rows.Count > 0)
                {
                    string sqlins = string.Empty;
                    // Builds a single batch with one guarded insert per candidate num.
                    for (int k = 0; k < dtLevel.Rows.Count; k++)
                    {
                        // The if not exists guard skips pairs already stored, so calling again
                        // with the same list adds no duplicate numon/numone rows.
                        sqlins = sqlins + "if not exists(select 1 from t_cap_ptypeNub where numon='" + SqlEscape(sqlnub) + "' and numone='" + SqlEscape(dtLevel.Rows[k]["nums"].ToString()) + "') insert into t_cap_ptypeNub(numon,numone) values('" + SqlEscape(sqlnub) + "','" + SqlEscape(dtLevel.Rows[k]["nums"].ToString()) + "');";
                    }
                    // The whole batch is run once, and its count is not used.
                    int iins = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlins);
                }

                // Same query as the empty-ptypeid branch, run after the inserts so the returned
                // list reflects them.
                sql1 = string.Format(@"SELECT numone AS nums,Billnbr,ptype.Pname,typeNub,ptypeNub.num,0 AS IsDispatch FROM ptypeNub left join ptype on ptypeNub.numone = ptype.num{0}", sql);
                temptab = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
                return temptab;
            }
        }
        /// <summary>
        /// 导出库存
        /// </summary>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="cusid">供应商id</param>
        /// <param name="empid">人员id</param>
        /// <param name="DBName">当前使用数据库</param>
        /// <returns></returns>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            // Returns an empty table; none of the filters are read.
            DataTable dt = new DataTable();
            return dt;
        }
        /// <summary>
        /// 修改预警值与备货量
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="fieldValue"></param>
        /// <param name="fieldValue2"></param>
        /// <param name="type"></param>
        /// <param name="billnumberid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            //存储备货量与预警值的sql
            string sql = "";
            // type selects which table and column get fieldValue. The match is exact and
            // case-sensitive.
            if (type == "alarm")
            {
                // "alarm" writes fieldValue to ALARM and fieldValue2 to REDLINE in T_CAP_PTYPE_US.
                // The row is matched on numon = btypeid and numone = billnumberid.
                sql = @"UPDATE T_CAP_PTYPE_US SET ALARM = '" + SqlEscape(fieldValue) + @"',REDLINE ='" + SqlEscape(fieldValue2) + @"' WHERE numon = '" + SqlEscape(btypeid) + @"' AND numone =  '" + SqlEscape(billnumberid) + "'";
            }
            else if (type == "prepare")
            {
                // "prepare" stores fieldValue as typeNub in ptypeNub. fieldValue2 is ignored.
                sql = @"UPDATE ptypeNub SET typeNub = '" + SqlEscape(fieldValue) + @"' WHERE numon = '" + SqlEscape(btypeid) + @"' AND numone =  '" + SqlEscape(billnumberid) + "'";
            }
            else if (type == "takestock")
            {
                // "takestock" stores fieldValue in the Dispatch column of ptypeNub.
                sql = @"UPDATE ptypeNub SET Dispatch = '" + SqlEscape(fieldValue) + @"' WHERE numon = '" + SqlEscape(btypeid) + @"' AND numone =  '" + SqlEscape(billnumberid) + "'";
            }
            // Any other type leaves sql as an empty string, and that empty string is still handed
            // to ExcueNoQuery. The result is the helper's affected-row count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 删除库存警报数据
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billnumberid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            // Both keys must match, so only the link between this customer and this bill number is
            // removed.
            string sql = @"DELETE  FROM t_cap_ptypeNub  WHERE numone = '" + SqlEscape(billnumberid) + @"' and numon = '" + SqlEscape(btypeid) + @"';";
            // False when no such link existed.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            // numone != '' excludes empty values, and NULL numone is excluded too, because the
            // comparison with NULL is not true.
            string strSql = string.Format("select BillNbr,numone from ptypeNub where numon='{0}' and numone!=''", SqlEscape(btypeid));
            // Returns BillNbr and numone for the customer's rows; the table is empty when none are
            // set.
            DataTable results = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return results;
        }
        /// <summary>
        /// 获取为开票数量报警人员列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetPersonList(string DBName)
        {
            // Lists every user's LoginID and LoginName with no filter, as the pool to pick alarm
            // persons from.
            string sql = "SELECT aspnet_Users.LoginID,aspnet_Users.LoginName FROM dbo.aspnet_Users";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 判断当前personid的人物是否已存在
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int IsHavePerson(string LoginID, string DBName)
        {
            // Selects all columns only to count the matches.
            string sql = "SELECT * FROM dbo.bzrsetting WHERE personid = '" + SqlEscape(LoginID) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Zero means no setting exists for this person; a value above one means duplicates are
            // stored.
            return dt.Rows.Count;
        }
        /// <summary>
        /// 保存人物设置
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="LoginName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            // One batch for all persons, run in a single call at the end.
            StringBuilder sqlone = new StringBuilder();
            // LoginName is read at the same index, so it must be at least as long as LoginID, or
            // indexing throws before any SQL runs.
            for (int i = 0; i < LoginID.Length; i++)
            {
                // Deleting first makes saving the same person twice replace the old row rather
                // than add a second one.
                sqlone.Append("DELETE FROM dbo.bzrsetting WHERE personid = '" + SqlEscape(LoginID[i]) + "';");
                sqlone.Append("INSERT dbo.bzrsetting(personid,personName,addDate)");
                // addDate comes from the application clock, formatted as yyyy-MM-dd HH:mm:ss.
                // Example: two ids produce six statements, two deletes and two inserts plus their
                // selects.
                sqlone.Append("SELECT '" + SqlEscape(LoginID[i]) + "','" + SqlEscape(LoginName[i]) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "';");
            }
            // An empty LoginID array sends an empty batch. The return value is the helper's
            // reported count for the whole batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlone.ToString());
        }
        /// <summary>
        /// 删除人物
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelPersonData(string LoginID, string DBName)
        {
            // Removes every setting row for this person id, which takes IsHavePerson back to zero.
            string sql = "DELETE FROM dbo.bzrsetting WHERE personid = '" + SqlEscape(LoginID) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
    }
}
