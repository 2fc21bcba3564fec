/*
 * Reads and writes promotion settings kept in PromoList and related tables, and reports punch
 * records joined with work shifts, each method building a T-SQL string and running it through the
 * helper that SQLDBManger.getDbHelper returns for DBName. On the promotion side, PromoList rows
 * are inserted or updated after helper methods refill the related tables, then listed with
 * row_number paging, filtered, deleted or changed one field at a time. On the punch side, filter
 * fragments are built from login, type and date strings. GetPunchListByUser then rebuilds a
 * PunchListTemp table on every call and pages it, while the Excel variant returns every row
 * directly. Paged methods treat page as a zero-based row offset, not a page index. Most caller
 * text is spliced in only after EscapeSql, ToSqlInList or QuoteName, and the database tables are
 * the only state the methods share.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data.SqlClient;
using System.Data;
using DBUtility;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERPA8终端管理拓展表操作类
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        #region 赠品参数设置
        /// <summary>
        /// Makes sure the Promoptype_list table exists before promotion screens use it; returns
        /// true on both paths, and the ExecuteSql row count is not checked.
        /// </summary>
        public bool CreatePromoPtype_List(string DBName)
        {
            StringBuilder sbcount = new StringBuilder();
            string count = "0";
            // Counts objects by name in sys.objects without a schema or type filter, so any object
            // called Promoptype_list counts.
            string sql = "select count(*) from  sys.objects where name ='Promoptype_list'";
            count = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            // The cell is compared as text, so only a count of exactly "1" skips creation; "0"
            // leads to the CREATE TABLE below.
            if (count == "1")
            {
                return true;
            }
            else
            {
                sbcount = new StringBuilder();
                // Every column is varchar, NOT NULL with a '' default, so quantities and prices
                // such as Fqty and Fprice are stored as text and inserts may leave any column out.
                sbcount.Append("create table Promoptype_list(");
                sbcount.Append("rule varchar(500) default '' not null,");
                sbcount.Append("billnumberid varchar(50) default '' not null,");
                sbcount.Append("typeid varchar(50) default '' not null,");
                sbcount.Append("typename varchar(500) default '' not null,");
                sbcount.Append("ptypeid varchar(50) default '' not null,");
                sbcount.Append("ptypename varchar(500) default '' not null,");
                sbcount.Append("FitemName varchar(50) default '' not null,");
                sbcount.Append("Fqty varchar(50) default '' not null,");
                sbcount.Append("Fprice varchar(50) default '' not null,");
                sbcount.Append("Ptqty varchar(50) default '' not null,");
                sbcount.Append("date varchar(50) default '' not null)");
                int a = SQLDBManger.getDbHelper(DBName).ExecuteSql(sbcount.ToString());
                return true;
            }
        }
        /// <summary>
        /// 赠品主界面
        /// </summary>
        /// <param name="count"></param>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize, int page, string DBName)
        {
            // Runs the existence check first so the table is present before the optional save and
            // the listing.
            bool ret = CreatePromoPtype_List(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // A save is attempted only when btypeid is given; if that overload returns false,
                // an empty DataTable is returned and count keeps the caller's value.
                if (!SavePromoGive(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // page is a row offset: page=20, pagesize=10 selects rows 21 to 30 of PromoList,
            // newest FCreateDate first.
            string sql = string.Format("select * from (select row_number() over(order by FCreateDate desc)as row,* from PromoList ) as t where t.row between {0} and {1}", page + 1, page + pagesize);
            // The total is taken over the whole of PromoList, so it matches the unfiltered page
            // above; COUNT(*) yields an int, which is why the direct unboxing cast works.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell("select COUNT(*) from PromoList");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }
        /// <summary>
        ///  del赠品
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            string sql = string.Format("delete from PromoList where typeid='{0}' and BillNumberID='{1}'", EscapeSql(typeid), EscapeSql(billnumberid));
            // Returns true only when at least one row matched both typeid and BillNumberID;
            // deleting nothing gives false.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 赠品查询
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="strDateLD"></param>
        /// <param name="endDateLD"></param>
        /// <param name="strDateCX"></param>
        /// <param name="endDateCX"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="counts"></param>
        /// <returns></returns>
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD,
               string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each optional filter adds a fragment that starts with " and ", appended after "where
            // 1=1" below, so any subset of the five filters, including none, forms valid SQL.
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                // Filters by product through a subquery on PromoList_Ptype, keeping promotions
                // whose FTransID has a row with that FTypeNumber.
                strWhere = strWhere + string.Format(" and FTransID in (select FTransID from PromoList_Ptype where FTypeNumber='{0}')", EscapeSql(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD)) //赠品 洗单日期段
            {
                // Date bounds are quoted strings compared with the columns by SQL Server; both
                // ends are inclusive, and a bare date such as 2024-03-31 compares as midnight of
                // that day.
                strWhere = strWhere + string.Format(" and FCreateDate>='{0}' ", EscapeSql(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                strWhere = strWhere + string.Format(" and FCreateDate<='{0}' ", EscapeSql(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX)) //赠品 失效日期段
            {
                strWhere = strWhere + string.Format(" and FCheckDate>='{0}' ", EscapeSql(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                strWhere = strWhere + string.Format(" and FCheckDate<='{0}' ", EscapeSql(endDateCX));
            }
            // Uses the same strWhere as the count query below, so counts equals the number of rows
            // available to page through; rows page+1 to page+pageSize are returned.
            string sql = string.Format("select * from (select row_number() over(order by FCreateDate desc) as row,* from PromoList where 1=1 {0} ) as t where t.row between {1} and {2}", strWhere, page + 1, page + pageSize);
            string sqlcount = string.Format("select count(0) from PromoList where 1=1 {0} ", strWhere);
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }
        /// <summary>
        /// 赠品：设置限赠数量
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public override bool SetQty(string qty, string DBName)
        {
            // Updates only promoemployee rows whose employeenumber is empty; true when at least
            // one such row exists.
            string sql = string.Format("update promoemployee set promoqty='{0}' where employeenumber=''", EscapeSql(qty));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }
        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            // billNumberID may hold several comma-separated numbers; ToSqlInList turns them into a
            // quoted IN list, so "B1,B2" updates both bills.
            string sql = string.Format("update PromoList set Ptqty='{0}' where BillNumberID in ({1})", EscapeSql(pqty), ToSqlInList(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            // fieldName is a column name supplied by the caller, wrapped by QuoteName so it is
            // used as one bracketed identifier rather than raw SQL.
            string sql = string.Format("update PromoList set {1}='{2}' where typeid='{0}'", EscapeSql(typeid), QuoteName(fieldName), EscapeSql(fieldValue));
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                // When a second value is given, a second UPDATE is appended to the same batch so
                // both run in one ExcueNoQuery call; with fieldValue2 empty, only the first field
                // changes.
                sql = sql + string.Format("update PromoList set {1}='{2}' where typeid='{0}'", EscapeSql(typeid), QuoteName(fieldName2), EscapeSql(fieldValue2));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }

        /// <summary>
        /// 赠品：保存赠品设置
        /// </summary>
        /// <param name="check"></param>
        /// <param name="pmStartDate"></param>
        /// <param name="pmEndDate"></param>
        /// <param name="strdatename"></param>
        /// <param name="enddatename"></param>
        /// <param name="txtbfullname"></param>
        /// <param name="rsRemark"></param>
        /// <param name="billNid"></param>
        /// <param name="billnumberId"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename,
                                               string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // The four helpers run before the insert and their results are not checked, so a
            // failure in any of them does not stop the PromoList row from being written.
            bool ret1 = SavePromoRule_list(billnumberId, DBName);//批量添加赠品
            bool ret2 = SavePromoStock(billnumberId, DBName);//批量添加第二赠品
            bool ret3 = SavePromoBtype(billnumberId, DBName);//批量添加组织范围
            bool ret4 = SavePromoEmploee(billnumberId, DBName);//批量添加用户范围
            // Split always yields at least one element, so FTypeCount is the number of
            // comma-separated entries: "a,b,c" gives 3 and a single id gives 1.
            string[] typeid = check.Split(',');


            // FCreateDate is today's short date with '/' turned into '-', and FCheckDate is
            // DateTime.Now formatted by the current culture. FType comes from SavePromoPtype,
            // which runs while these arguments are evaluated, after the four helpers. {7} is left
            // unquoted because it is the numeric type count.
            string sql = string.Format(@"insert into PromoList (
                                                           BillNumberID
                                                          ,BillID
                                                          ,FCreater
                                                          ,FCheckMan
                                                          ,FCreateDate
                                                          ,FBeginDate
                                                          ,FEndDate
                                                          ,FTypeCount 
                                                          ,FTypeNumber
                                                          ,FBeginDateck
                                                          ,FEndDateck
                                                          ,FType
                                                          ,FNote
                                                          ,FCheckDate
                                                          ,dBName 
                                                            )
                                                           values('{0}','{1}','{2}','{3}','{4}',
                                                              '{5}','{6}',{7},'{8}',
                                                              '{9}','{10}','{11}','{12}','{13}','{14}')", EscapeSql(billnumberId), EscapeSql(billNid), EscapeSql(txtbfullname), EscapeSql(loginid), DateTime.Now.ToShortDateString().Replace("/", "-"), EscapeSql(pmStartDate), EscapeSql(pmEndDate), typeid.Count(), EscapeSql(check), EscapeSql(strdatename), EscapeSql(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSql(rsRemark), DateTime.Now, EscapeSql(DBName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 赠品：修改赠品设置
        /// </summary>
        /// <param name="check"></param>
        /// <param name="pmStartDate"></param>
        /// <param name="pmEndDate"></param>
        /// <param name="strdatename"></param>
        /// <param name="enddatename"></param>
        /// <param name="txtbfullname"></param>
        /// <param name="rsRemark"></param>
        /// <param name="billNid"></param>
        /// <param name="billnumberId"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename,
                                               string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // Refills the related tables through the same helpers used by AddSavePromoGive, then
            // updates the PromoList rows of these bills.
            bool ret1 = SavePromoRule_list(billnumberId, DBName);
            // As in AddSavePromoGive, the helper results are ignored and the update below runs
            // regardless.
            bool ret3 = SavePromoStock(billnumberId, DBName);
            bool ret4 = SavePromoBtype(billnumberId, DBName);
            bool ret5 = SavePromoEmploee(billnumberId, DBName);
            string[] typeid = check.Split(',');

            // Unlike the insert, which stores billnumberId as one value, this WHERE passes it
            // through ToSqlInList, so a comma-separated list updates several bills at once.
            // SavePromoPtype is called again here to recompute FType.
            string sql = string.Format(@"update PromoList set ckcreateman='{0}',typeid='{1}',
                                                       typecount={2},FBeginDate='{3}',FEndDate='{4}',
                                                       FBeginDateck='{5}',FEndDateck='{6}',FNote='{7}'
                                                     ,FType='{8}'
                                                      where BillNumberID in ({9})", EscapeSql(txtbfullname), EscapeSql(check), typeid.Count(), EscapeSql(pmStartDate), EscapeSql(pmEndDate), EscapeSql(strdatename), EscapeSql(enddatename), EscapeSql(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), ToSqlInList(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region 外出打卡记录
        /// <summary>
        /// 打卡记录
        /// </summary>
        /// <param name="aLoginID"></param>
        /// <param name="aStrDate"></param>
        /// <param name="aEndDate"></param>
        /// <param name="aType"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="recordCount"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType,
            int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            // With no start date, today's date is used, so the shift-day lookup for type "4" falls
            // back to the current month.
            string CurDate = string.IsNullOrEmpty(aStrDate) ? DateTime.Now.ToShortDateString() : aStrDate;
            // Normalises the date to year-month-day; the "yyy" year pattern prints at least three
            // digits, so 5 March 2024 becomes 2024-03-05.
            CurDate = DateTime.Parse(CurDate).ToString("yyy-MM-dd");
            string strWhereDuty = "";

            StringBuilder strWhereAddress = new StringBuilder();
            // Without a login id the person filter is the always-true " 1=1 ", so every person in
            // dzptperson is reported.
            if (string.IsNullOrEmpty(aLoginID))
            {
                strWhereAddress.Append(" 1=1 ");
            }
            else
            {
                strWhereAddress.AppendFormat(" s.userID='{0}' ", EscapeSql(aLoginID));
            }

            // strwherea is placed in the ON clause of the psPersonCard left join, so it limits
            // which punches attach without dropping people; strWhere22 goes into the WHERE of the
            // second union branch and does remove rows.
            StringBuilder strwherea = new StringBuilder();
            StringBuilder strWhere22 = new StringBuilder();
            // Type "4" is the monthly view, limited to people present in UserInfo.
            if (aType == "4")
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    strWhereAddress.Append(" and s.UserID in (select UserID from UserInfo)");
                    // aStrDate must begin with year-month: "2024-03-15" splits into year 2024 and
                    // month 3, which filter punches by FPunchDate and shifts by Fclasstime. A
                    // value without a '-' throws on arr[1].
                    string[]arr=aStrDate.Split('-');
                    int year1=int.Parse(arr[0]);
                    int month=int.Parse(arr[1]);
                    strwherea.AppendFormat(" and datepart(yyyy,a.FPunchDate)={0} and datepart(mm,a.FPunchDate)={1}", year1, month);
                    strWhere22.AppendFormat("and datepart(yyyy,Fclasstime)={0} and datepart(mm,Fclasstime)={1}", year1, month);
                } 
                // Starts the dutyday column expression from the day of the month of Fclasstime; it
                // is placed as {3} in both branches of the union.
                strWhereDuty = "CONVERT(varchar(2),DATEPART(day,Fclasstime))";
                // Fetches the distinct shift dates in CurDate's month as yyyy-mm-dd strings, which
                // are appended to the dutyday expression in the loop below.
                DataTable table1 = GetDayRecords("CONVERT(varchar(10),Fclasstime,121)", CurDate, DBName);
                if (table1.Rows.Count > 0)
                {
                    for (int i = 0; i < table1.Rows.Count; i++)
                    {
                        strWhereDuty = strWhereDuty + "(Fclasstime = '" + table1.Rows[i]["Fclasstime"].ToString() + "',";
                    }
                }
            }
            else if (aType == "1")
            {
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    // The two datediff conditions keep punches whose calendar day lies from
                    // aStrDate to aEndDate inclusive, whatever the time of day. For example,
                    // 2024-03-01 to 2024-03-31 keeps punches on both end days.
                    strwherea.AppendFormat(" and datediff(day,'{0}',a.FPunchDate)>=0 and datediff(day,a.FPunchDate,'{1}')>=0 ", EscapeSql(aStrDate), EscapeSql(aEndDate));
                    strWhere22.AppendFormat(" and datediff(day,'{0}',a.FPunchDate)>=0 and datediff(day,a.FPunchDate,'{1}')>=0 ", EscapeSql(aStrDate), EscapeSql(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    // With only a start date, the range becomes the whole calendar month that
                    // contains it.
                    strwherea.AppendFormat(" and datediff(month,'{0}',a.FPunchDate)=0 ", EscapeSql(aStrDate));
                    strWhere22.AppendFormat(" and datediff(month,'{0}',a.FPunchDate)=0 ", EscapeSql(aStrDate));
                }
            }
            // The first branch lists each person with their punches under the fixed check type '2'
            // and a blank class time. The second joins the person's shifts and Checkintime, skips
            // check type 2 and numbers rows by user and class time. UNION removes rows duplicated
            // between the two branches before SELECT INTO writes the result.
            string tmp = string.Format(@"select * into PunchListTemp from (
							select  {3} as 'dutyday',c.SysUserNum,0 as 'draftsman',a.FPunchAddress,a.FPunchDate,a.FPunchTime,a.FPunchAddress as 'goalAddress',
						   '0' as 'DistanceRate',a.FLocationInfo,a.FRemark,s.userid,s.UserName,
						   Fpunchid,Fpunchtremark,Fpunchsx,Fpunchxb,Fbackremark,'2' as 'Fchktype',' ' as 'Fclasstime' from dzptperson s  
						   left join psPersonCard a on  s.userid=a.userid  {0}
						   left join Users b on s.UserID=b.UserID
						   left join UserInfo c on  c.userid=s.UserID where {2}
						   union 
						   select  {3} as 'dutyday',c.SysUserNum, Odd(row_number() over(order by s.userID,d.Fclasstime)) as 'draftsman',a.FPunchAddress,a.FPunchDate,a.FPunchTime,a.FPunchAddress as 'goalAddress' ,
						   '0' as 'DistanceRate',a.FLocationInfo,a.FRemark,s.userid,s.UserName,
						   Fpunchid,Fpunchtremark,Fpunchsx,Fpunchxb,Fbackremark,d.Fchktype,convert(varchar(40),d.Fclasstime,108) as 'Fclasstime'  from (dzptperson s left join dz_Workshift d on d.Fempid=s.userid  left join  Checkintime z on z.workshiftid=d.Fworkshiftid ) 
						   left join psPersonCard a on a.userid= s.userid   {0}
						   left join Users b on s.UserID=b.UserID
						   left join UserInfo c on  c.userid=s.UserID where {2} and d.Fchktype<>2 {1}
				   ) ba", strwherea, strWhere22, strWhereAddress, strWhereDuty);
            StringBuilder strsql1 = new StringBuilder();
            // The attendance calculation procedure runs only when f_ConfigSys('EnableAttendance')
            // returns "1"; its row count is not used.
            string area = SQLDBManger.getDbHelper(DBName).GetFirstCell("SELECT dbo.f_ConfigSys('EnableAttendance')").ToString();
            if (area == "1")
            {
                strsql1 = new StringBuilder();
                strsql1.Append("exec p_ps_Sys_CalculateDutyCheckin");
                bool ret = SQLDBManger.getDbHelper(DBName).ExecuteSql(strsql1.ToString()) > 0;
            }
            strsql1 = new StringBuilder();
            // The visit statistics procedure runs on every call with fixed arguments, covering the
            // user numbers of UserInfo rows with userid>2 over 1900-01-01 to 2900-01-01. Both
            // procedures run before the snapshot below is built.
            strsql1.Append("exec p_ps_Sys_VisitStaistics ");
            strsql1.Append(" 'U'");
            strsql1.Append(",'select SysUserNum from userinfo  where userid>2'");
            strsql1.Append(",'" + "1900-01-01" + "' ");
            strsql1.Append(",'" + "2900-01-01" + "' ");
            strsql1.Append(",'3'");
            strsql1.Append(",1");
            int ret1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(strsql1.ToString());

            // Drops any existing PunchListTemp before SELECT INTO recreates it, because SELECT
            // INTO fails if the table already exists. Each call therefore replaces the table as a
            // whole, and the count and page below read that fresh copy.
            string sqlTemp = "if object_id('PunchListTemp') is not null drop table PunchListTemp; " + tmp;
            SQLDBManger.getDbHelper(DBName).Query(sqlTemp);
            string sqlcount = "select count(0) from PunchListTemp";
            // The total is the full snapshot size, read from the first cell of a Query result
            // rather than through GetFirstCell.
            recordCount = int.Parse(SQLDBManger.getDbHelper(DBName).Query(sqlcount).Tables[0].Rows[0][0].ToString());
            // Same offset paging as the promotion lists, newest FPunchDate first: page=0,
            // pageSize=15 gives rows 1 to 15.
            string sql = string.Format("select * from (select row_number() over(order by FPunchDate desc) as row,* from PunchListTemp) as t where t.row between {0} and {1}", page + 1, page + pageSize);
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 外出打卡记录Excel
        /// </summary>
        /// <param name="aLoginID"></param>
        /// <param name="aStrDate"></param>
        /// <param name="aEndDate"></param>
        /// <param name="aType"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            // The filters are built exactly as in GetPunchListByUser, so an export matches the
            // on-screen list's selection.
            string CurDate = string.IsNullOrEmpty(aStrDate) ? DateTime.Now.ToShortDateString() : aStrDate;
            CurDate = DateTime.Parse(CurDate).ToString("yyy-MM-dd");
            string strWhereDuty = "";

            StringBuilder strWhereAddress = new StringBuilder();
            if (string.IsNullOrEmpty(aLoginID))
            {
                strWhereAddress.Append(" 1=1 ");
            }
            else
            {
                strWhereAddress.AppendFormat(" s.userID='{0}' ", EscapeSql(aLoginID));
            }

            StringBuilder strwherea = new StringBuilder();
            StringBuilder strWhereDate = new StringBuilder();
            if (aType == "4")
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    strWhereAddress.Append(" and s.UserID in (select UserID from UserInfo)");
                    string[] arr = aStrDate.Split('-');
                    int year1 = int.Parse(arr[0]);
                    int month = int.Parse(arr[1]);
                    strwherea.AppendFormat(" and datepart(yyyy,a.FPunchDate)={0} and datepart(mm,a.FPunchDate)={1}", year1, month);
                    strWhereDate.AppendFormat("and datepart(yyyy,Fclasstime)={0} and datepart(mm,Fclasstime)={1}", year1, month);
                }
                strWhereDuty = "CONVERT(varchar(2),DATEPART(day,Fclasstime))";
                DataTable table1 = GetDayRecords("CONVERT(varchar(10),Fclasstime,121)", CurDate, DBName);
                if (table1.Rows.Count > 0)
                {
                    for (int i = 0; i < table1.Rows.Count; i++)
                    {
                        strWhereDuty = strWhereDuty + "(Fclasstime = '" + table1.Rows[i]["Fclasstime"].ToString() + "',";
                    }
                }
            }
            else if (aType == "1")
            {
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strwherea.AppendFormat(" and datediff(day,'{0}',a.FPunchDate)>=0 and datediff(day,a.FPunchDate,'{1}')>=0 ", EscapeSql(aStrDate), EscapeSql(aEndDate));
                    strWhereDate.AppendFormat(" and datediff(day,'{0}',a.FPunchDate)>=0 and datediff(day,a.FPunchDate,'{1}')>=0 ", EscapeSql(aStrDate), EscapeSql(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strwherea.AppendFormat(" and datediff(month,'{0}',a.FPunchDate)=0 ", EscapeSql(aStrDate));
                    strWhereDate.AppendFormat(" and datediff(month,'{0}',a.FPunchDate)=0 ", EscapeSql(aStrDate));
                }
            }
            // Returns all rows in one query, with no temp table, paging or statistics procedures.
            // The constant zero columns such as hours and eweek give the export fixed slots, and
            // DepartMentNUnber comes from Users.ParentID. In the second branch alias d is
            // dz_Workshift, so SysUserNum and Fchktype are read from the shift table.
            string sql = string.Format(@"select *from (
							select 0 as hours,0 as cdtimezk,0 as rdtimezk,0 as dt1,0 as dt2,0 as zzt1,0 as zzt2,0 as eweek, {3} as 'dutyday',' ' as Fclasstime,d.SysUserNum,0 as 'draftsman',a.FPunchAddress,a.FPunchDate,a.FPunchTime,a.FPunchAddress as 'goalAddress',
						   '0' as 'DistanceRate',a.FLocationInfo,a.FRemark,s.userid,s.UserName,e.ParentID as 'DepartMentNUnber',
						   Fpunchid,Fpunchtremark,Fpunchsx,Fpunchxb,Fbackremark,'2' as 'Fchktype'  from dzptperson s  
						   left join psPersonCard a on  s.userid=a.userid  {0}
						   left join UserInfo d on d.UserID=s.UserID
						   left join Users e on s.UserID=e.UserID where {2}
						   union 
						   select 0 as hours,0 as cdtimezk,0 as rdtimezk,0 as dt1,0 as dt2,0 as zzt1,0 as zzt2,0 as eweek ,{3}  as 'dutyday',Fclasstime,d.SysUserNum,0 as 'draftsman',a.FPunchAddress,a.FPunchDate,a.FPunchTime,a.FPunchAddress as 'goalAddress' ,
						   '0' as 'DistanceRate',a.FLocationInfo,a.FRemark,s.userid,s.UserName,e.ParentID as 'DepartMentNUnber' ,
						   Fpunchid,Fpunchtremark,Fpunchsx,Fpunchxb,Fbackremark,Fchktype from dzptperson s left join dz_Workshift d on s.userid= d.Fempid
						   left join  Checkintime z on d.FWorkshiftid=z.workshiftID
						   left join psPersonCard a on a.userid= s.userid  {0}
						   left join Users e on s.UserID=e.UserID where {2} and Fchktype<>2 {1}
				   ) ba", strwherea, strWhereDate, strWhereAddress, strWhereDuty);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 选定日
        /// </summary>
        /// <param name="TYPE"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public DataTable GetDayRecords(string TYPE, string month, string DBName)
        {

            DbHelperSQL dbHelper = SQLDBManger.getDbHelper(DBName);
            // TYPE is spliced in as a raw SQL expression and aliased Fclasstime, so callers choose
            // how the date is shown. month can be any date inside the target month, since
            // datediff(month)=0 keeps shifts in the same calendar month. For example,
            // "CONVERT(varchar(10),Fclasstime,121)" with 2024-03-05 returns each distinct March
            // 2024 shift date once, such as 2024-03-01.
            DataTable table = dbHelper.Query("select distinct " + TYPE + " Fclasstime from Dz_Workshift where datediff(month,Fclasstime,'" + EscapeSql(month) + "')=0").Tables[0];
            return table;
        }
        #endregion

        #region 外销版获取数据库字段实现
        /// <summary>
        /// 是否起停分公司
        /// </summary>
        /// <param name="EditionName"></param>
        /// <returns></returns>
        public override bool IsOrStopBranch(string EditionName)
        {
            // Always true, whatever EditionName is passed.
            return true;
        }

        /// <summary>
        /// 是否为经销商，经销商业绩排名是根据Egress出库单查询的
        /// </summary>
        public override string IsDealerUserPower(string DBName)
        {
            // Reads system configuration entry 38 through f_ConfigSys; sqltoname returns column 0
            // of the result as the string handed back to callers.
            string sql = "SELECT dbo.f_ConfigSys(38)";
            return SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);

        }
        //经销商版获取视图
        public override DataTable GetDealerEditionTableList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Lists SmartBillBasic entries of type 10001 and class 1007 whose FSTOPFLAG is 0. The
            // left join keeps entries that have no Supplier row, whose Supplier columns then come
            // back null, and FInterID is repeated as id.
            strSql.Append(" SELECT  a.[FInterID] AS id ,v.* FROM    [SmartBillBasic] a");
            strSql.Append(" LEFT JOIN [Supplier] AS v ON a.FInterID = v.FInterID");
            strSql.Append(" WHERE  a.FTypeID = 10001 AND a.FClassTypeID = 1007 and a.FSTOPFLAG=0");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion


        private static string QuoteName(string name)
        {
            // Produces a bracket-quoted identifier and doubles any closing bracket so it cannot
            // end the name early: "a]b" becomes "[a]]b]". null is returned unchanged.
            return name == null ? name : "[" + name.Replace("]", "]]") + "]";
        }

        private static string ToSqlInList(string values)
        {
            if (values == null)
            {
                return values;
            }
            // Each comma-separated item is trimmed, has one pair of surrounding single quotes
            // removed with doubled quotes unescaped, and is then re-quoted after EscapeSql. So
            // "A1, 'B2'" and "A1,B2" produce the same IN list, and the caller need not pre-quote
            // values.
            return string.Join(",", values.Split(',').Select(v =>
            {
                string s = v.Trim();
                if (s.Length >= 2 && s.StartsWith("'") && s.EndsWith("'"))
                {
                    s = s.Substring(1, s.Length - 2).Replace("''", "'");
                }
                return "'" + EscapeSql(s) + "'";
            }).ToArray());
        }
    }
}
